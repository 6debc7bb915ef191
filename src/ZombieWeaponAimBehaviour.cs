/*
 * Spreads the crosshair parts for one weapon: InitData loads the weapon row and records the rest
 * positions of the parts under GroObj, UpdateAimObj starts a coroutine that pushes them outward
 * along their own right axis and then pulls them back, and RevertAimPoint snaps them to rest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Const;

public class ZombieWeaponAimBehaviour : MonoBehaviour
{
    public ZombieWeaponData WeaponData
    {
        get { return weaponData; }
    }

    public void InitData(int WeaponId)
    {
        // weaponId starts at -1, so the first call always loads, and later calls for the same
        // weapon keep the current parts.
        if (weaponId == WeaponId)
        {
            return;
        }

        weaponId = WeaponId;
        // The table is looked up with WeaponId + 1, so weapon 0 reads row 1.
        weaponData = ConfigManager.Instance.ZombieWeaponTable.GetDataById(WeaponId + 1);

        _expandDistance = weaponData.AimPointExpandDistance;
        _expandSpeed = weaponData.AimPointExpandSpeed;
        _shrinkSpeed = weaponData.AimPointShrinkSpeed;

        _aimObjs = new Transform[weaponData.AimObjCount];
        _originPoses = new Vector3[weaponData.AimObjCount];
        _maxDistance = _expandDistance;
        _targetDistance = _maxDistance;


        // GroObj must have at least AimObjCount children; the first AimObjCount of them, in order,
        // become the aim parts.
        for (int i = 0; i < weaponData.AimObjCount; i++)
        {
            Transform aimObj = this.transform.Find("GroObj").GetChild(i);
            _aimObjs[i] = aimObj;
            _originPoses[i] = aimObj.localPosition;
        }

    }

    public void UpdateAimObj()
    {
        // Started by name so this string form of StopCoroutine can end the previous run before a
        // new one begins.
        StopCoroutine("UpdateAimObjPosition");
        // A finished run leaves the distance at 0; clamping keeps the loop's >= 0 test true.
        if (_curDistance < 0)
        {
            _curDistance = 0;
        }
        // Raising the target again mid-shrink makes the parts spread back out from where they are.
        _targetDistance = _maxDistance;
        StartCoroutine("UpdateAimObjPosition");
    }

    public void RevertAimPoint()
    {
        // Does not stop a running spread, whose next step sets the positions again.
        for (int i = 0; i < weaponData.AimObjCount; ++i)
        {
            _aimObjs[i].localPosition = _originPoses[i];
        }
    }

    protected Transform[] _aimObjs;

    protected Vector3[] _originPoses;

    protected ZombieWeaponData weaponData;

    private float _curDistance;

    private float _maxDistance;

    private float _targetDistance;

    private float _expandDistance;

    private float _expandSpeed;

    private float _shrinkSpeed;

    IEnumerator UpdateAimObjPosition()
    {
        // Worked: with expand distance 10, expand speed 50 and shrink speed 20, the parts reach 10
        // in about 0.2 s, then the target drops to 0 and they return in about 0.5 s; the loop ends
        // once the distance goes below 0, and the distance is then set back to exactly 0.
        while (_curDistance >= 0)
        {

            if (_curDistance < _targetDistance)
            {
                _curDistance += _expandSpeed * Time.deltaTime;
            }
            else
            {
                _targetDistance = 0;

                _curDistance -= _shrinkSpeed * Time.deltaTime;
            }

            SetAimObjPosition(_curDistance);
            yield return 0;
        }
        _curDistance = 0;
        SetAimObjPosition(_curDistance);
    }

    private void SetAimObjPosition(float distance)
    {
        for (int i = 0; i < _aimObjs.Length; ++i)
        {
            // Uses each object's own right axis in its parent's space, so a rotated object spreads
            // along its own direction whatever the parent's rotation.
            _aimObjs[i].localPosition = _originPoses[i] + _aimObjs[i].localRotation * Vector3.right * distance;
        }
    }

    private int weaponId = -1;
}
