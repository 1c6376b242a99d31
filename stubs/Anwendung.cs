// Stand-in for the main application that the updater starts when it is done
// (Start.ende()); built with Mono's mcs into Anwendung.exe.
class Anwendung
{
    static void Main()
    {
        System.Console.WriteLine("Anwendung.exe wurde gestartet");
    }
}
