/*
 * Declares native functions in the jni library for destroying the Java VM, attaching or detaching
 * the current thread, and getting the environment; each returns an int.
 */
using System.Runtime.InteropServices;

public class JavaVM
{
    [DllImport("jni")]
    public static extern int DestroyJavaVM();

    [DllImport("jni")]
    public static extern int AttachCurrentThread();

    [DllImport("jni")]
    public static extern int DetachCurrentThread();

    [DllImport("jni")]
    public static extern int GetEnv(int version);

    [DllImport("jni")]
    public static extern int AttachCurrentThreadAsDaemon();
}
