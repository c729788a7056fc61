// Stand-ins for two Android plug-ins, both parts of the phone (devices): AndroidNativeFunctions
// (network state and toasts) and Vibration. They answer from this machine and print what the phone would show.
using System;
using System.Net.NetworkInformation;

public static class AndroidNativeFunctions {
	// The machine's network state when the game starts; a test sets it.
	public static bool connected = NetworkInterface.GetIsNetworkAvailable ();

	public static bool isConnectInternet () => connected;

	public static void ShowToast (string text) => Console.WriteLine ("toast: " + text);
}

public static class Vibration {
	public static void Vibrate (long milliseconds) => Console.WriteLine ("the phone vibrates " + milliseconds + " ms");
}
