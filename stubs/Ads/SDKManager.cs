// Stand-in for the phone's SDK: the device does not vibrate; it prints how long it was asked to.
using System;

public class SDKManager
{
    public void Vibrate(long milliseconds) => Console.WriteLine("[Device] vibrate " + milliseconds + " ms");
}
