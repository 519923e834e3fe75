using UnityEngine;
using sytaza;

namespace kg_PoseMod
{
    /// <summary>
    /// The core cutscene commands, called by script lines "name:arg:...". Component 0 of a
    /// cutscene holds the state the runner shares with every command.
    /// </summary>
    public class PoseModCommands : MonoBehaviour
    {
        public bool _OneFrame;
        public bool _HoldFrame;
        public GameObject EditObj;
        public string ErrorMessage;
        public PoseModCommands ThisCutscene;

        private float _WaitUntil = -1;

        /// <summary>
        /// Holds the line until that many seconds of game time have passed.
        /// </summary>
        public void wait(float seconds)
        {
            if (_WaitUntil < 0)
            {
                _WaitUntil = Time.time + seconds;
                ThisCutscene._HoldFrame = true;
            }
            else if (Time.time >= _WaitUntil)
            {
                _WaitUntil = -1;
                ThisCutscene._HoldFrame = false;
            }
        }

        public void oneframe(bool value)
        {
            ThisCutscene._OneFrame = value;
        }

        public void shape(string person, string shape, float value)
        {
            Generic.SetShape(person, shape, value);
        }

        public void anim(YanSim.Yan_Student student, string clip)
        {
            student.animation.Play(clip);
        }

        public void pose(string file, GameObject obj)
        {
            kg_PoseMod2.LoadPose(file, obj);
        }

        public void screenshot()
        {
            Generic.ScreenShot();
        }
    }
}
