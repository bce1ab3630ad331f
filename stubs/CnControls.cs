// Stand-in for the CnControls touch-stick asset: its input manager reads the engine stand-in's Input.
namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName) { return UnityEngine.Input.GetAxis(axisName); }
        public static bool GetButton(string buttonName) { return UnityEngine.Input.GetButton(buttonName); }
    }
}
