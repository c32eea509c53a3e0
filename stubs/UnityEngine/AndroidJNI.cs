// Stand-in for Unity's AndroidJNI. There is no Java VM of a phone here, so attaching the current
// thread to it has nothing to do and answers success (0, JNI_OK).
namespace UnityEngine
{
    public static class AndroidJNI
    {
        public static int AttachCurrentThread()
        {
            return 0;
        }
    }
}
