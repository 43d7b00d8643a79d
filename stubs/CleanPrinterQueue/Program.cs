// Stand-in for CleanPrinterQueue.exe, the outside Windows program the setup runs to empty the PDF printer's
// queue. There is no such printer queue here, so there is nothing to clean.
class Program
{
    static int Main()
    {
        System.Console.WriteLine("No printer queue to clean.");
        return 0;
    }
}
