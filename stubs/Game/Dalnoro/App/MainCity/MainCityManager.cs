// Stand-in for the client's main-city manager: whether the player switched to the adventure view.
namespace Dalnoro.App.MainCity
{
    public static class MainCityManager
    {
        public static bool isAdventure;

        public static void ChangeToAdventure(bool toAdventure, bool isForce = false)
        {
            isAdventure = toAdventure;
        }
    }
}
