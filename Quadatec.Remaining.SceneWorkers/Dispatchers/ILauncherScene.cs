/*
 * Launcher contract: it reports the data path and the Update3_0Passed flag, and opens the home
 * screen, the login dialog and the calculators.
 */
namespace Quadatec.Remaining.Dispatchers
{
    public interface ILauncherScene
    {
        bool Update3_0Passed { get; }
        string DataPath { get; }

        void Initialize();
        void ShowHomeScreen();
        void ShowCalculator();
        void ShowLoginDialog();
        void ViewError(string message);
        void ShowAgeCalculator();
        void ShowDatesCalculator();
        void ShowLoading();
        void HideLoading();
    }
}
