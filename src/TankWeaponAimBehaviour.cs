/*
 * Animates a weapon's crosshair pieces outward and back. InitData reads the expand distance and
 * speeds from the weapon table and records each piece's start position under GroObj. UpdateAimObj
 * restarts a coroutine that pushes the pieces out along their right vectors to the expand distance
 * and then pulls them back to zero. RevertAimPoint snaps the pieces to their recorded positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TankWeaponAimBehaviour : MonoBehaviour {
    protected Transform[] _aimObjs;
    protected Vector3[] _originPoses;
    protected TankWeaponData weaponData;

    private float _curDistance = 0f;
    private float _maxDistance = 0f;
    private float _targetDistance = 0f;
    private float _expandDistance = 0f;
    private float _expandSpeed = 0f;
    private float _shrinkSpeed = 0f;

    private int weaponId = -1;

    public TankWeaponData WeaponData
    {
        get{return weaponData; }
    }

    public void InitData(int WeaponId)
    {
        // Calling again with the same id keeps the current setup, so the start positions are not
        // re-read while the pieces are moved out.
        if (weaponId == WeaponId) {
            return;
        }
        weaponId = WeaponId;
        weaponData = MonoSingleton<ConfigManager>.Instance.TankWeaponTable.DataByType(WeaponId);
        _expandDistance = weaponData.AimPointExpandDistance;
        _expandSpeed = weaponData.AimPointExpandSpeed;
        _shrinkSpeed = weaponData.AimPointShrinkSpeed;

        _aimObjs = new Transform[weaponData.AimObjCount];
        _originPoses = new Vector3[weaponData.AimObjCount];

        _maxDistance = _expandDistance;
        _targetDistance = _maxDistance;

        for (int i = 0; i < weaponData.AimObjCount; i++)
        {
            // The first AimObjCount children of GroObj are the pieces, in order. If there are
            // fewer children, GetChild throws.
            Transform aimObj = transform.Find("GroObj").GetChild(i);
            _aimObjs[i] = aimObj;
            _originPoses[i] = aimObj.localPosition;
        }


    }

    public void UpdateAimObj()
    {
        // Stopping by name works only because the coroutine is also started by name. A new call
        // continues from the current distance rather than from zero.
        StopCoroutine("UpdateAimObjPosition");
        if (_curDistance < 0)
        {
            _curDistance = 0f;
        }
        // Resetting the target to max makes the spread grow again, even if it was shrinking.
        _targetDistance = _maxDistance;


        StartCoroutine("UpdateAimObjPosition");
    }

    public void RevertAimPoint()
    {
        for (int i = 0; i < weaponData.AimObjCount; i++)
        {
            _aimObjs[i].localPosition = _originPoses[i];
        }
    }

    private IEnumerator UpdateAimObjPosition()
    {
        // The distance grows until it reaches the target. The target then becomes 0, so from then
        // on the distance only shrinks, until it goes negative. For example, a distance of 10 at
        // speed 50/s takes about 0.2 s to reach.
        while (_curDistance >= 0f)
        {
            if (_curDistance < _targetDistance)
            {
                _curDistance += _expandSpeed * Time.deltaTime;
            }
            else
            {
                _targetDistance = 0f;
                _curDistance -= _shrinkSpeed * Time.deltaTime;
            }
            SetAimObjPosition(_curDistance);
            yield return 0;
        }
        // Clamps the last negative step so the pieces end at their start positions.
        _curDistance = 0;
        SetAimObjPosition(_curDistance);
    }

    private void SetAimObjPosition(float distance)
    {
        for (int i = 0; i < _aimObjs.Length; i++)
        {
            // Each piece moves from its start point along its own right vector.
            _aimObjs[i].localPosition = _originPoses[i] + _aimObjs[i].right * distance;
        }
    }

}
