// Stand-in for Google VR's pose types (Cardboard SDK): a head pose as the VR device base class
// holds and hands out. The project reads none of its members.
public class Pose3D
{
}

/// <summary>A pose the device may update.</summary>
public class MutablePose3D : Pose3D
{
}
