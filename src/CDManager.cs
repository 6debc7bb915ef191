/*
 * Runs countdown timers every frame. CDManager.Update subtracts Time.deltaTime from each pooled
 * CDBase, and CDBase reports each new value to its callback. At zero the timer clamps its value
 * and closes itself. Timers created through AddCd use the constructor without IsRemove, so they
 * stay in the pool after finishing and can be restarted with OpenCd.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class CDBase
{
    CDManager CDManager;
    [SerializeField]
    float StartCd;
    [SerializeField]
    float cd;
    public float Cd
    {
        get { return cd; }
        // Any value at or below zero is stored as 0, sets IsOpen false, and the callback receives
        // the clamped value. For example, StartCd 1 with a deltaTime of 0.3 reports 0.7, 0.4, 0.1,
        // then 0.
        private set
        {
            cd = value;
            if (value <= 0)
            {
                cd = 0;
                if (IsRemove)
                {
                    CDManager.RemoveCd(this);
                }
                IsOpen = false;
            }
            CdChangeBackCall(cd);
        }
    }
    bool IsRemove;

    public bool IsOpen { get; private set; }

    System.Action<float> CdChangeBackCall;
    public CDBase(CDManager cdManager, float _cd, System.Action<float> _CdChangeBackCall)
    {
        StartCd = _cd;
        CDManager = cdManager;
        CdChangeBackCall = _CdChangeBackCall;
        IsOpen = false;
    }
    public CDBase(CDManager cdManager, float _cd, System.Action<float> _CdChangeBackCall, bool _IsRemove)
    {
        StartCd = _cd;
        this.IsRemove = _IsRemove;
        CDManager = cdManager;
        CdChangeBackCall = _CdChangeBackCall;
        IsOpen = false;
    }
    public void OpenCd()
    {
        // IsOpen is set before Cd, so a StartCd of 0 or less closes the timer at once, after a
        // single callback with 0.
        IsOpen = true;
        Cd = StartCd;
    }

    public virtual void UpdataCd(float time)
    {
        if (IsOpen)
            Cd -= time;
    }
}
public class CDManager : MonoSingleton<CDManager>
{
    List<CDBase> _cdPools = new List<CDBase>();
    private void Update()
    {
        UpdateCds();
    }
    protected void UpdateCds()
    {
        for (int i = 0; i < _cdPools.Count; i++)
        {
            _cdPools[i].UpdataCd(Time.deltaTime);
        }
    }
    public CDBase AddCd(float _cd, System.Action<float> _CdChangeBackCall)
    {
        CDBase cd = new CDBase(this, _cd, _CdChangeBackCall);
        _cdPools.Add(cd);
        return cd;
    }
    public void RemoveCd(CDBase cd)
    {
        _cdPools.Remove(cd);
    }
}
