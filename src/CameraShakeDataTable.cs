/*
 * Camera shake settings read as table rows; the table class only binds the row type to
 * BaseConfigDataTable.
 */
using UnityEngine;
using System;

[Serializable] // used for table data reader
public class CameraShakeData : BaseConfigData
{
	public float AmplitudeX;
	public float AmplitudeY;
	public float AmplitudeRoll;
	public float FrequencyX;
	public float FrequencyY;
	public float FrequencyRoll;
	public float Priority;
	public float LifeTimeSec;
	public string Desc;
	public int IsAttenuation;
    /// <summary>
    /// NonSerialized keeps this field out of the stored row data, unlike the other fields here.
    /// </summary>
    [NonSerialized, HideInDataReader]
	public float ShakeStartSec;
}

public class CameraShakeDataTable : BaseConfigDataTable<CameraShakeData>
{
}
