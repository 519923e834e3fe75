using UnityEngine;

namespace kg_PoseMod
{
    /// <summary>
    /// The core conditions, called by "if:(name:args)".
    /// </summary>
    public class PoseModConditions : MonoBehaviour
    {
        public MonoBehaviour ThisCutscene;

        public bool scene(string name)
        {
            return Application.loadedLevelName == name;
        }

        public bool equals(string a, string b)
        {
            return a == b;
        }
    }
}
