/*
 * Each frame, takes the player from the game singleton and rotates this object to match the player
 * camera, facing along or against its view.
 */
using UnityEngine;

public class TankCamFace : MonoBehaviour
{
    TankPlayerController player;
    public bool isForward = true;

    void Start()
    {
        
    }

    void Update()
    {
        player = (MonoSingleton<TankGameBase>.Instance as TankGame).Player;
        if (player)
        {
            // Aiming at a point one unit along the camera's rotated forward or back, with the
            // camera's up, copies its roll; false faces back toward the camera.
            transform.LookAt(transform.position + player.cam.transform.rotation * (isForward? Vector3.forward : Vector3.back), player.cam.transform.rotation * Vector3.up);
        }
    }
}
