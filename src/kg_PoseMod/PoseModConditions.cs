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

        /// <summary>
        /// Compares as text, so a [var] holding a number counted with add equals its digits.
        /// </summary>
        public bool equals(object a, object b)
        {
            return a.ToString() == b.ToString();
        }
    }
}
