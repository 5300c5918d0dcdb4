// Stand-in for the vendor's installer, served by the update server stand-in: it installs nothing.
using System;

static class FloLinkSetup
{
    static void Main()
    {
        Console.WriteLine("FloLink setup stand-in: nothing is installed.");
    }
}
