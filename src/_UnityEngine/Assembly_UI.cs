/*
 * Keeps the UI module passed to SetUp; Loaded becomes true once it is stored, and nothing is
 * resolved from it here.
 */
using sytaza;

namespace _UnityEngine
{
    public static class Assembly_UI
    {
        public static sytaza.sytaza.Loaded_Module Self = null;

        public static bool Loaded
        {
            get
            {
                return Self != null;
            }
        }

        public static void SetUp(sytaza.sytaza.Loaded_Module self)
        {
            Self = self;
        }
    }
}
