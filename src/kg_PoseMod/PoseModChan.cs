using System.Collections.Generic;
using System.IO;
using UnityEngine;
using _UnityEngine;
using sytaza;

namespace kg_PoseMod
{
    /// <summary>
    /// The core library's game bindings: static methods that the mod calls by name on the chan
    /// whose ThisGameName matches the running game.
    /// </summary>
    public class PoseModChan
    {
        /// <summary>
        /// The name of the game's data folder, without "_Data".
        /// </summary>
        public static string ThisGameName()
        {
            return "SchoolGame";
        }

        public static Component[] YanSim_GetStudents()
        {
            return sytaza.sytaza.AllOf("StudentScript");
        }

        public static float YanSim_GetAtmosphere()
        {
            return YanSim.Atmosphere;
        }

        public static bool YanSim_SetAtmosphere(float value)
        {
            YanSim.Atmosphere = value;
            return true;
        }

        /// <summary>
        /// The clips of the character's Animation, each named as the Animation plays it.
        /// </summary>
        public static Object[] CharacterAnims(GameObject character)
        {
            List<Object> clips = new List<Object>();
            Animation animation = character.GetComponentInChildren<Animation>();
            if (animation != null)
                foreach (AnimationState state in animation)
                    clips.Add(state.clip);
            return clips.ToArray();
        }

        /// <summary>
        /// Photographs the head of the character being edited into
        /// StreamingAssets/Portraits/&lt;name&gt;.png, then removes its camera and itself.
        /// </summary>
        public class ObjPortrait : MonoBehaviour
        {
            public void CreateDefaultPortrait()
            {
                YanSim.Yan_Student student = new YanSim.Yan_Student(kg_PoseMod2.EditCharacter);
                Transform head = student.Head != null ? student.Head : student.transform;
                string name = student.Name.IsValid() ? student.Name : student.gameObject.name;

                GameObject camera = new GameObject("PoseMod_PortraitCamera");
                camera.AddComponent<Camera>();
                camera.transform.position = head.position + head.forward * 0.5f;
                camera.transform.LookAt(head);

                string dir = Application.streamingAssetsPath + "/Portraits/";
                Directory.CreateDirectory(dir);
                Assembly_ScreenCaptureModule.CaptureScreenshot(dir + name + ".png");
                Destroy(camera);
                Destroy(gameObject);
            }
        }
    }
}
