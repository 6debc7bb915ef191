/*
 * Multiplies start size, speed and rotation of every ParticleSystem under the object, including
 * inactive ones, by particleScale, then sets the object's local scale to transformScale.
 */
using UnityEngine;

public static class ExtendMethods 
{
    /// <summary>
    /// 伸缩某GameObject下所有ParticleSystem
    /// </summary>
    /// <param name="particleScale">范围比例</param>
    public static void ScaleParticleSystem(this GameObject gameObj, float particleScale, float transformScale)
    {
        bool bFind = false;
        ParticleSystem[] partSystemAry = gameObj.GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem part in partSystemAry)
        {
            bFind = true;
            part.startSize *= particleScale;
            part.startSpeed *= particleScale;
            part.startRotation *= particleScale; //不知道为什么这里的单位是弧度
        }

        if (bFind)
        {
        }

        // The scale is set, not multiplied. Two calls with 2 leave the transform at 2 while
        // particle sizes grow fourfold.
        gameObj.transform.localScale = new Vector3(transformScale, transformScale, transformScale);
    }

}
