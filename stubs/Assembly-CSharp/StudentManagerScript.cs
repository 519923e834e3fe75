// Stand-in for the game's student manager: the list of students and the school's atmosphere,
// which it takes from the saved preference.
using UnityEngine;

public class StudentManagerScript : MonoBehaviour
{
    public StudentScript[] Students = new StudentScript[0];
    public float Atmosphere;

    void Start()
    {
        SetAtmosphere();
    }

    public void SetAtmosphere()
    {
        Atmosphere = PlayerPrefs.GetFloat("SchoolAtmosphere");
    }
}
