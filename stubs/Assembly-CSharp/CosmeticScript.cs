// Stand-in for the game's student cosmetics script: the hairstyles and accessories a student can
// wear, by gender and for teachers, and which of them is shown.
using UnityEngine;

public class CosmeticScript : MonoBehaviour
{
    public StudentScript Student;

    public GameObject[] MaleHair = new GameObject[0];
    public GameObject[] FemaleHair = new GameObject[0];
    public GameObject[] TeacherHair = new GameObject[0];
    public GameObject[] MaleAccessories = new GameObject[0];
    public GameObject[] FemaleAccessories = new GameObject[0];
    public GameObject[] TeacherAccessories = new GameObject[0];

    public int Hairstyle;
    public int Accessory;
    public Renderer HairRenderer;

    void Start()
    {
        UpdateCosmetics();
    }

    /// <summary>
    /// Shows only the chosen hairstyle and accessory of the student's set; a null entry is none.
    /// </summary>
    public void UpdateCosmetics()
    {
        bool male = Student != null && Student.Male;
        bool teacher = Student != null && Student.Teacher;
        GameObject[] hair = male ? MaleHair : teacher ? TeacherHair : FemaleHair;
        GameObject[] accessories = male ? MaleAccessories : teacher ? TeacherAccessories : FemaleAccessories;
        ShowOnly(hair, Hairstyle);
        ShowOnly(accessories, Accessory);
        HairRenderer = Hairstyle < hair.Length && hair[Hairstyle] != null ? hair[Hairstyle].GetComponent<Renderer>() : null;
    }

    static void ShowOnly(GameObject[] set, int index)
    {
        for (int i = 0; i < set.Length; i++)
            if (set[i] != null) set[i].SetActive(i == index);
    }
}
