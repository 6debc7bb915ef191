/*
 * Animates a crosshair whose pieces, the children of GroObj, slide outward along their right axis
 * and back. InitData loads a weapon's settings once per id and caches each piece with its rest
 * position. UpdateAimObj then restarts a coroutine that expands the spread to the configured
 * distance and shrinks it back to zero, while RevertAimPoint snaps the pieces home. The distance
 * is shared state, so a call mid-animation continues from the current spread.
 */
using System.Collections;
using UnityEngine;

public class ShotWeaponAimBehaviour : MonoBehaviour
{
    #region weaponData

    int weaponId = -1;
    protected ShotWeaponData weaponData;

    public ShotWeaponData WeaponData
    {
        get { return weaponData; }
    }

    #endregion
    #region aimObj
    protected Transform[] _aimObjs;
    protected Vector3[] _originPoses;
    #endregion

    #region process
    float _curDistance;
    float _maxDistance;
    float _targetDistance;

    float _expandDistance;
    float _expandSpeed;
    float _shrinkSpeed;
    #endregion

    public void InitData(int WeaponId)
    {
        // Repeating the same id keeps the cached pieces and settings.
        if (weaponId == WeaponId)
        {
            return;
        }

        weaponId = WeaponId;
        // The table lookup uses WeaponId + 1, so an id of 0 reads table entry 1.
        weaponData = MonoSingleton<ConfigManager>.Instance.ShotWeaponTable.GetDataById(WeaponId + 1);

        _expandDistance = weaponData.AimPointExpandDistance;
        _expandSpeed = weaponData.AimPointExpandSpeed;
        _shrinkSpeed = weaponData.AimPointShrinkSpeed;

        _aimObjs = new Transform[weaponData.AimObjCount];
        _originPoses = new Vector3[weaponData.AimObjCount];

        _maxDistance = _expandDistance;
        _targetDistance = _maxDistance;

        for (int i = 0; i < weaponData.AimObjCount; i++)
        {
            Transform aimObj = transform.Find("GroObj").GetChild(i);
            _aimObjs[i] = aimObj;
            _originPoses[i] = aimObj.localPosition;
        }
    }

    public void UpdateAimObj()
    {
        StopCoroutine("UpdateAimObjPosition");

        // A negative leftover distance is clamped and the target reset, so each call grows the
        // spread again from where it stands.
        if (_curDistance < 0)
        {
            _curDistance = 0;
        }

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

    IEnumerator UpdateAimObjPosition()
    {
        while (_curDistance >= 0)
        {
            // The spread grows at expandSpeed until it reaches the target, after which the target
            // becomes zero and it only shrinks; e.g. a distance of 0.5 at speed 5 takes about 0.1
            // s outward.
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

        // The loop ends once the distance drops below zero, so this last step pins the pieces at
        // their rest positions.
        _curDistance = 0;
        SetAimObjPosition(_curDistance);
    }

    void SetAimObjPosition(float distance)
    {
        for (int i = 0; i < _aimObjs.Length; i++)
        {
            // Each piece is offset along its right direction as Transform.right reports it.
            _aimObjs[i].localPosition = _originPoses[i] + _aimObjs[i].right * distance;
        }
    }
}
