// Stand-in for the game's student script: a student's name, body, clothes, animations and the
// places the student walks to, as the mod reads and changes them by name.
using System;
using UnityEngine;

public class StudentScript : MonoBehaviour
{
    public string Name;
    public bool Male;
    public bool Teacher;

    public SkinnedMeshRenderer MyRenderer;
    public CosmeticScript Cosmetic;
    public AIPath Pathfinding;
    public Animation CharacterAnimation;
    public Transform Head;

    public bool Stop;
    public bool ClubActivity;
    public bool Indoors = true;

    public int Schoolwear = 1;
    public Texture UniformTexture;
    public Texture CasualTexture;
    public Texture SocksTexture;

    public string IdleAnim;
    public string WalkAnim;
    public string RunAnim;

    /// <summary>
    /// The object whose children are this student's destinations, in the order of the day.
    /// </summary>
    public Transform Route;
    public Transform[] Destinations = new Transform[0];
    public Transform CurrentDestination;
    public int Phase;

    void Start()
    {
        GetDestinations();
        ChangeSchoolwear();
        if (CharacterAnimation != null) CharacterAnimation.Play(IdleAnim);
    }

    void Update()
    {
        if (Stop) return;
        if (CharacterAnimation != null && !CharacterAnimation.isPlaying) CharacterAnimation.Play(IdleAnim);
    }

    /// <summary>
    /// Puts the clothes for Schoolwear on the body: 1 the uniform, 2 casual clothes, 3 the
    /// uniform with socks; any other value the uniform.
    /// </summary>
    public void ChangeSchoolwear()
    {
        if (MyRenderer == null) return;
        Texture clothes;
        switch (Schoolwear)
        {
            case 2: clothes = CasualTexture; break;
            case 3: clothes = SocksTexture; break;
            default: clothes = UniformTexture; break;
        }
        MyRenderer.material.mainTexture = clothes;
    }

    public void SetMaleUniform()
    {
        Schoolwear = 1;
        ChangeSchoolwear();
    }

    public void SetFemaleUniform()
    {
        Schoolwear = 1;
        ChangeSchoolwear();
    }

    /// <summary>
    /// Reads the destinations from Route's children and heads for the one of the current Phase
    /// (the last one once Phase is past the end).
    /// </summary>
    public void GetDestinations()
    {
        if (Route == null) return;
        Destinations = new Transform[Route.childCount];
        for (int i = 0; i < Destinations.Length; i++) Destinations[i] = Route.GetChild(i);
        CurrentDestination = Destinations.Length == 0 ? null : Destinations[Math.Max(0, Math.Min(Phase, Destinations.Length - 1))];
        if (Pathfinding != null) Pathfinding.target = CurrentDestination;
    }
}
