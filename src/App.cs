namespace GarvoVio
{
    /// <summary>
    /// The program's start: creates the system, opens the project on the card database file
    /// named on the command line (GarvoVio.db in the working folder when none is) and shows the
    /// main window.
    /// </summary>
    public class App : System.Windows.Application
    {
        [System.STAThread]
        public static void Main(string[] args)
        {
            WSBSystem.WSSystem.CreateSystem().OpenProject(args.Length > 0 ? args[0] : "GarvoVio.db");
            App app = new App();
            app.Run(new MainWindow());
        }
    }
}
