// Stand-in for UnityEngine.AndroidJNI (Unity engine): there is no Java VM here, so no thread is ever
// attached to one and detaching succeeds at once (JNI_OK).
namespace UnityEngine
{
    public static class AndroidJNI
    {
        public static int DetachCurrentThread()
        {
            return 0;
        }
    }
}
