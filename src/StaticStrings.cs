/// <summary>
/// Names of methods (for Invoke, SendMessage and RPC), tags and input axes, each equal to what it
/// names.
/// </summary>
public static class StaticStrings
{
    /// <summary>
    /// Each value must match the exact spelling of the method, tag or axis it names, because these
    /// are looked up or compared as text at run time; a misspelling fails only when that call or
    /// comparison happens.
    /// </summary>
    public static class Strings
    {
        // Methods
        public const string DestroyMe = "DestroyMe";
        public const string FindRandomMultiGame = "FindRandomMultiGame";
        public const string HideHealth = "HideHealth";
        public const string HideMuzzle = "HideMuzzle";
        public const string Hit = "Hit";
        public const string IntervalUpdate = "IntervalUpdate";
        public const string Kill = "Kill";
        public const string MainMenu = "MainMenu";
        public const string MainMenuShow = "MainMenuShow";
        // The menu method is written EndlessMenu in PhotonNetworkManager.
        public const string MenuEndless = "EndlessMenu";
        public const string MultiMenu = "MultiMenu";
        public const string Refresh = "Refresh";
        public const string Reload = "Reload";
        public const string Restart = "Restart";
        public const string SetParentClear = "SetParentClear";
        public const string SetParentOriginal = "SetParentOriginal";
        public const string Shoot = "Shoot";
        public const string SingleMenu = "SingleMenu";
        public const string SpawnPlayer = "SpawnPlayer";
        public const string SyncHealth = "SyncHealth";
        public const string UpdateList = "UpdateList";

        // Tags
        public const string Enemy = "Enemy";
        public const string Player = "Player";
        public const string Cloaked = "Cloaked";
        public const string Untagged = "Untagged";
        public const string Shield = "Shield";

        // Axes
        public const string HorizontalR = "HorizontalR";
        public const string VerticalR = "VerticalR";
    }
}
