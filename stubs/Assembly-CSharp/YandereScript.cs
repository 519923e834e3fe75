// Stand-in for the game's player script: the fields of the player character that the mod reads
// and writes by name, walking with the movement keys while CanMove, and the hair and uniform
// updates the mod calls.
using UnityEngine;

public class YandereScript : MonoBehaviour
{
    public bool CanMove = true;
    public float WalkSpeed = 1;
    public float RunSpeed = 3;

    public Transform Head;
    public Transform LeftEye;
    public Transform RightEye;

    public GameObject[] Hairstyles;
    public int Hairstyle;

    public SkinnedMeshRenderer MyRenderer;
    public Mesh NoTorsoMesh;

    public RPG_Camera RPGCamera;
    public GameObject CinematicCamera;
    public Camera HeartCamera;
    public GameObject Barcode;
    public PantyAttacher PantyAttacher;

    public Animation CharacterAnimation;
    public string IdleAnim = "f02_idle_00";
    public string WalkAnim = "f02_walk_00";
    public string RunAnim = "f02_run_00";

    public float Reputation;
    public float Sanity = 100;
    public bool SanityBased;

    public int Schoolwear = 1;
    public Texture FaceTexture;
    public Texture[] CasualTextures;
    public Texture[] UniformTextures;
    public GameObject[] ClubAccessories;

    void Start()
    {
        UpdateHair();
        SetUniform();
        if (CharacterAnimation != null) CharacterAnimation.Play(IdleAnim);
    }

    void Update()
    {
        if (!CanMove) return;

        Vector3 input = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        bool running = Input.GetKey(KeyCode.LeftShift);
        string anim = IdleAnim;
        if (input.magnitude > 0)
        {
            // Moves relative to where the player's camera faces, on the ground plane.
            Vector3 direction = RPGCamera != null ? RPGCamera.transform.TransformDirection(input) : input;
            direction.y = 0;
            transform.position += direction.normalized * (running ? RunSpeed : WalkSpeed) * Time.deltaTime;
            anim = running ? RunAnim : WalkAnim;
        }
        if (CharacterAnimation != null && !CharacterAnimation.IsPlaying(anim)) CharacterAnimation.Play(anim);
    }

    /// <summary>
    /// Shows the hairstyle at Hairstyle and hides the others.
    /// </summary>
    public void UpdateHair()
    {
        for (int i = 0; i < Hairstyles.Length; i++)
            if (Hairstyles[i] != null) Hairstyles[i].SetActive(i == Hairstyle);
    }

    /// <summary>
    /// Dresses the body: Schoolwear 0 is casual clothes, any other value the uniform of that index.
    /// </summary>
    void SetUniform()
    {
        if (MyRenderer == null) return;
        MyRenderer.material.mainTexture = Schoolwear == 0 ? CasualTextures[0] : UniformTextures[Schoolwear];
    }
}
