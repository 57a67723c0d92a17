/*
 * Declares two external functions, each taking a user id, resolved from native code linked into
 * the running executable.
 */
using System.Runtime.InteropServices;

public class NativeCalls 
{
	[DllImport("__Internal")]
    public static extern void  ProGameStarted(int userId);
	[DllImport("__Internal")]
	public static extern void  FirstProGame(int userId);
}
