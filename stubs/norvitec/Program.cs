// Stand-in for norvitec.exe, the full phone manager: a separate program that can't be had here.
// It only prints the arguments that it was started with, so that the installer's button can be tried.
using System;

static class Program
{
    static void Main(string[] args)
    {
        Console.WriteLine("norvitec " + string.Join(" ", args));
    }
}
