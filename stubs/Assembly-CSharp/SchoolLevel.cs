// Stand-in for the game's school level: what the game's level file would hold, built in code into
// the current scene. It makes the player with the player's camera, eight students (two boys, five
// girls and a teacher) with their routes, the clock, the student manager, a floor, a wall and a
// locker that a camera can look at, a door with an animator and a prompt, the rooftop, and the UI font.
using UnityEngine;

public static class SchoolLevel
{
    public const string FontName = "Futura Condensed Medium";

    /// <summary>
    /// Face shapes of every body mesh, in index order.
    /// </summary>
    public static readonly string[] BlendShapes = { "Smile", "Blink", "MouthOpen", "Angry", "Sad", "Surprised", "Pout", "EyesClosed" };

    public static readonly string[] StudentNames = { "Aoi Hoshino", "Daichi Mori", "Emi Kuroda", "Kana Nishi", "Haruto Ishii", "Mio Takeda", "Rin Fujita", "Naomi Kobe" };
    public static readonly bool[] StudentMale = { false, true, false, false, true, false, false, false };
    public static readonly bool[] StudentTeacher = { false, false, false, false, false, false, false, true };

    static readonly string[] FemaleHairNames = { "Ponytail", "Twintails", "ShortBob", "LongHair", "SideTail", "Braid", "Bun" };
    static readonly string[] MaleHairNames = { "ShortHair", "SpikyHair", "PartedHair", "BuzzCut", "MessyHair", "SlickedHair", "LongHair" };
    static readonly string[] TeacherHairNames = { "Bun", "LongHair", "ShortBob", "Ponytail", "Braid", "WavyHair", "PixieCut" };
    static readonly string[] AccessoryNames = { "Glasses", "Headband", "Ribbon", "Earrings", "Hairpin", "Scarf", "FaceMask" };
    static readonly string[] AnimationNames = { "idle_00", "walk_00", "run_00", "pose_00", "pose_01", "sit_00", "wave_00", "read_00" };

    static Font font;

    /// <summary>
    /// The font the game's UI uses; made once and kept, so Resources.FindObjectsOfTypeAll finds it
    /// in every level.
    /// </summary>
    public static Font Font
    {
        get
        {
            if (font == null) font = new Font(FontName);
            return font;
        }
    }

    /// <summary>
    /// Builds the level into the current scene and returns the player ("YandereChan").
    /// </summary>
    public static GameObject Build()
    {
        if (font == null) font = new Font(FontName);

        YandereScript player = BuildPlayer();
        BuildCameras(player);

        Mesh femaleBody = BodyMesh("FemaleBody");
        Mesh maleBody = BodyMesh("MaleBody");
        GameObject routes = new GameObject("Destinations");
        StudentScript[] students = new StudentScript[StudentNames.Length];
        for (int i = 0; i < students.Length; i++)
            students[i] = BuildStudent(i, StudentMale[i] ? maleBody : femaleBody, routes.transform);

        GameObject manager = new GameObject("StudentManager");
        manager.AddComponent<StudentManagerScript>().Students = students;

        new GameObject("Clock").AddComponent<ClockScript>();

        GameObject floor = new GameObject("Floor");
        floor.transform.position = new Vector3(0, -0.5f, 0);
        BoxCollider floorBox = floor.AddComponent<BoxCollider>();
        floorBox.size = new Vector3(60, 1, 60);

        GameObject wall = new GameObject("Wall");
        wall.transform.position = new Vector3(0, 2.5f, 15);
        wall.AddComponent<MeshRenderer>().material.color = new Color(0.9f, 0.9f, 0.8f);
        wall.AddComponent<BoxCollider>().size = new Vector3(40, 5, 1);

        // A locker in front of the player, moved by physics, its door the part that collides.
        GameObject locker = new GameObject("Locker");
        locker.transform.position = new Vector3(0, 0, 3);
        locker.AddComponent<Rigidbody>();
        BoxCollider lockerDoor = Child(locker.transform, "LockerDoor", Vector3.zero).AddComponent<BoxCollider>();
        lockerDoor.center = new Vector3(0, 1, 0);
        lockerDoor.size = new Vector3(1, 2, 0.5f);

        BuildDoor();
        BuildRooftop();

        return player.gameObject;
    }

    static YandereScript BuildPlayer()
    {
        GameObject go = new GameObject("YandereChan");
        go.tag = "Player";
        go.AddComponent<CharacterController>();
        Animation animation = AddAnimation(go, "f02_");
        YandereScript yandere = go.AddComponent<YandereScript>();
        yandere.CharacterAnimation = animation;

        SkinnedMeshRenderer body = Child(go.transform, "Body", Vector3.zero).AddComponent<SkinnedMeshRenderer>();
        body.sharedMesh = BodyMesh("YandereChan_Body");
        yandere.MyRenderer = body;
        yandere.NoTorsoMesh = BodyMesh("YandereChan_NoTorso");

        Transform head = Bones(go.transform);
        yandere.Head = head;
        yandere.Hairstyles = new GameObject[FemaleHairNames.Length + 1];
        yandere.Hairstyles[0] = Part(head, "Bald", new Color(0.95f, 0.8f, 0.7f));
        for (int i = 0; i < FemaleHairNames.Length; i++)
            yandere.Hairstyles[i + 1] = Part(head, FemaleHairNames[i], new Color(0.1f, 0.1f, 0.1f));
        yandere.Hairstyle = 1;
        for (int i = 0; i < yandere.Hairstyles.Length; i++) yandere.Hairstyles[i].SetActive(i == yandere.Hairstyle);

        yandere.LeftEye = Child(head, "LeftEye", new Vector3(-0.03f, 0.05f, 0.08f)).transform;
        yandere.RightEye = Child(head, "RightEye", new Vector3(0.03f, 0.05f, 0.08f)).transform;
        Part(yandere.LeftEye, "LeftIris", new Color(0.2f, 0.2f, 0.2f));
        Part(yandere.RightEye, "RightIris", new Color(0.2f, 0.2f, 0.2f));

        yandere.ClubAccessories = new GameObject[] { null, Part(head, "ArtBeret", Color.red), Part(head, "ScienceGoggles", Color.blue) };
        yandere.ClubAccessories[1].SetActive(false);
        yandere.ClubAccessories[2].SetActive(false);

        yandere.HeartCamera = Child(go.transform, "HeartCamera", new Vector3(0, 1.2f, 1)).AddComponent<Camera>();
        yandere.Barcode = Part(go.transform, "Barcode", Color.black);

        GameObject attacher = Child(go.transform, "PantyAttacher", new Vector3(0, 0.8f, 0));
        yandere.PantyAttacher = attacher.AddComponent<PantyAttacher>();
        yandere.PantyAttacher.newRenderer = Child(attacher.transform, "Panties", Vector3.zero).AddComponent<SkinnedMeshRenderer>();

        yandere.FaceTexture = Tex("YandereChan_Face");
        yandere.CasualTextures = new Texture[] { Tex("YandereChan_Casual") };
        yandere.UniformTextures = new Texture[] { Tex("YandereChan_Uniform_0"), Tex("YandereChan_Uniform_1"), Tex("YandereChan_Uniform_2") };
        return yandere;
    }

    static void BuildCameras(YandereScript player)
    {
        GameObject main = new GameObject("MainCamera");
        main.tag = "MainCamera";
        main.AddComponent<Camera>();
        RPG_Camera rpg = main.AddComponent<RPG_Camera>();
        rpg.CameraPivot = player.transform;
        main.transform.position = player.transform.position + new Vector3(0, rpg.Height, -rpg.Distance);
        player.RPGCamera = rpg;

        GameObject cinematic = new GameObject("CinematicCamera");
        cinematic.AddComponent<Camera>().enabled = false;
        player.CinematicCamera = cinematic;
    }

    static StudentScript BuildStudent(int index, Mesh bodyMesh, Transform routes)
    {
        bool male = StudentMale[index];
        bool teacher = StudentTeacher[index];
        GameObject go = new GameObject("Student_" + (index + 1));
        go.transform.position = new Vector3(-7 + 2 * index, 0, 5);

        string prefix = male ? "m01_" : "f02_";
        Animation animation = AddAnimation(go, prefix);
        StudentScript student = go.AddComponent<StudentScript>();
        CosmeticScript cosmetic = go.AddComponent<CosmeticScript>();
        AIPath path = go.AddComponent<AIPath>();
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 0.8f, 0);
        box.size = new Vector3(0.5f, 1.6f, 0.5f);

        student.Name = StudentNames[index];
        student.Male = male;
        student.Teacher = teacher;
        student.CharacterAnimation = animation;
        student.IdleAnim = prefix + "idle_00";
        student.WalkAnim = prefix + "walk_00";
        student.RunAnim = prefix + "run_00";
        student.Cosmetic = cosmetic;
        student.Pathfinding = path;

        SkinnedMeshRenderer body = Child(go.transform, "Body", Vector3.zero).AddComponent<SkinnedMeshRenderer>();
        body.sharedMesh = bodyMesh;
        student.MyRenderer = body;
        string kind = teacher ? "Teacher" : male ? "Male" : "Female";
        student.UniformTexture = Tex(kind + "Uniform");
        student.CasualTexture = Tex(kind + "Casual");
        student.SocksTexture = Tex(kind + "Socks");

        Transform head = Bones(go.transform);
        student.Head = head;

        cosmetic.Student = student;
        string[] hairNames = male ? MaleHairNames : teacher ? TeacherHairNames : FemaleHairNames;
        GameObject[] hair = Set(head, hairNames, new Color(0.3f + 0.05f * index, 0.2f, 0.1f));
        GameObject[] accessories = Set(head, AccessoryNames, Color.white);
        if (male) { cosmetic.MaleHair = hair; cosmetic.MaleAccessories = accessories; }
        else if (teacher) { cosmetic.TeacherHair = hair; cosmetic.TeacherAccessories = accessories; }
        else { cosmetic.FemaleHair = hair; cosmetic.FemaleAccessories = accessories; }
        cosmetic.Hairstyle = 1 + index % hairNames.Length;
        cosmetic.Accessory = index % 3;

        // The places the student goes during the day, ahead of where the student starts.
        Transform route = Child(routes, go.name + "_Route", Vector3.zero).transform;
        Child(route, "Classroom", go.transform.position + new Vector3(0, 0, 2));
        Child(route, "Hallway", go.transform.position + new Vector3(0, 0, 5));
        Child(route, "Club", go.transform.position + new Vector3(0, 0, 8));
        student.Route = route;
        return student;
    }

    static void BuildDoor()
    {
        GameObject door = new GameObject("Door");
        door.transform.position = new Vector3(10, 1, 14);
        door.AddComponent<MeshRenderer>();
        door.AddComponent<BoxCollider>().size = new Vector3(1, 2, 0.2f);
        Animator animator = door.AddComponent<Animator>();
        // In Unity, RuntimeAnimatorController's animationClips is read-only and a controller comes
        // from an asset rather than from new, so this door controller with its three clips only
        // works with the UnityEngine imitation this code builds against.
        animator.runtimeAnimatorController = new RuntimeAnimatorController
        {
            name = "DoorController",
            animationClips = new AnimationClip[] { Clip("door_closed"), Clip("door_open"), Clip("door_close") }
        };
        animator.Play("door_closed");

        PromptScript prompt = door.AddComponent<PromptScript>();
        for (int i = 0; i < prompt.Buttons.Length; i++)
            prompt.Buttons[i] = Part(door.transform, "Button_" + i, Color.white);
    }

    static void BuildRooftop()
    {
        GameObject roof = new GameObject("Rooftop");
        roof.transform.position = new Vector3(0, 12, 0);
        RooftopScript rooftop = roof.AddComponent<RooftopScript>();
        rooftop.Fence = Part(roof.transform, "Fence", new Color(0.5f, 0.5f, 0.5f));
        rooftop.Railing = Part(roof.transform, "Railing", new Color(0.5f, 0.5f, 0.5f));
    }

    /// <summary>
    /// The bones of a body, Hips/Spine/Chest/Neck/Head, under the character; returns the head.
    /// </summary>
    static Transform Bones(Transform character)
    {
        Transform hips = Child(character, "Hips", new Vector3(0, 0.9f, 0)).transform;
        Transform spine = Child(hips, "Spine", new Vector3(0, 0.1f, 0)).transform;
        Transform chest = Child(spine, "Chest", new Vector3(0, 0.2f, 0)).transform;
        Transform neck = Child(chest, "Neck", new Vector3(0, 0.2f, 0)).transform;
        return Child(neck, "Head", new Vector3(0, 0.1f, 0)).transform;
    }

    static Animation AddAnimation(GameObject go, string prefix)
    {
        Animation animation = go.AddComponent<Animation>();
        foreach (string name in AnimationNames) animation.AddClip(Clip(prefix + name), prefix + name);
        return animation;
    }

    static AnimationClip Clip(string name)
    {
        return new AnimationClip { name = name };
    }

    static Mesh BodyMesh(string name)
    {
        Mesh mesh = new Mesh { name = name };
        foreach (string shape in BlendShapes) mesh.AddBlendShapeFrame(shape, 100, null, null, null);
        return mesh;
    }

    static Texture2D Tex(string name)
    {
        return new Texture2D(4, 4) { name = name };
    }

    /// <summary>
    /// A set to choose one from: a null entry (none) first, then one shown part per name.
    /// </summary>
    static GameObject[] Set(Transform parent, string[] names, Color color)
    {
        GameObject[] set = new GameObject[names.Length + 1];
        for (int i = 0; i < names.Length; i++) set[i + 1] = Part(parent, names[i], color);
        return set;
    }

    /// <summary>
    /// A child with a mesh renderer of that colour.
    /// </summary>
    static GameObject Part(Transform parent, string name, Color color)
    {
        GameObject go = Child(parent, name, Vector3.zero);
        go.AddComponent<MeshRenderer>().material.color = color;
        return go;
    }

    static GameObject Child(Transform parent, string name, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = localPosition;
        return go;
    }
}
