// Stand-in for SharePoint's web server and admin command: see Microsoft.SharePoint.Hosting.Server.
internal static class Program
{
    private static int Main(string[] args)
    {
        return Microsoft.SharePoint.Hosting.Server.Run(args);
    }
}
