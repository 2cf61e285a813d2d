// The start: builds a small level the way a scene load would (objects inactive, fields set, then
// activated), holds the walk key so the player walks over an energy pickup and off the ground's edge
// onto a lower box, quits, and prints what the scripts did.
using System;
using System.IO;
using Traces;
using Traces.SaveSystem;
using UnityEngine;
using UnityEngine.UI;

// Points the save folder at a new temporary folder, so each run writes its files apart from any
// other run; the listing at the end reads this same folder.
Application.persistentDataPath = Directory.CreateTempSubdirectory("traces-example-").FullName;
GameEvent input = Event(), characterInput = Event(), state = Event(), pickup = Event(), shrine = Event(), lightShield = Event(), save = Event();
// Mask with only the Floor layer's bit set: for layer index n it is 1 << n, the layer that Box
// gives every box.
int floor = 1 << LayerMask.NameToLayer("Floor");

// With scale 1, Ground spans z -5 to 5 with its top at y 0, and Lower ground spans z 5 to 21 with
// its top at y -2. Walking forward past z 5 therefore drops the player two units onto the lower
// box.
Box("Ground", new Vector3(0, -0.5f, 0), new Vector3(4, 1, 10));
Box("Lower ground", new Vector3(0, -2.5f, 13), new Vector3(4, 1, 16));
new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = new Vector3(0, 3, -8);

// A root built inactive, so none of its scripts wake until the activation loop below has run after
// all fields are set.
var player = Inactive("Player", null, new Vector3(0, 1, -2));
Transform ray = Inactive("Ray", player, new Vector3(0, 0.5f, 0)).transform, shield = Inactive("Shield", player, Vector3.zero).transform;
Transform arm = Inactive("Arm", player, Vector3.zero).transform, spring = Inactive("Spring", player, Vector3.zero).transform;
player.AddComponent<Rigidbody>();
player.AddComponent<CapsuleCollider>();
// Root motion that the animator reports every frame: 0.015 forward along z.
player.AddComponent<Animator>().deltaPosition = new Vector3(0, 0, 0.015f);
// Each pair is written through Engine.Set, which throws MissingFieldException for a name the
// script lacks.
Add<CharacterIsGrounded>(player, ("listened", state), ("inputEvent", characterInput), ("groundedDistanceThreshold", 2f), ("airborneDistanceThreshold", 2.5f),
    ("minVelocityDie", -0.3f), ("rayPosition", ray), ("surfMask", floor), ("walkMask", floor), ("rayRange", 10f));
Add<CharacterStateManager>(player, ("listened", characterInput), ("characterState", state), ("playerObject", player));
Add<CharacterMovement>(player, ("listened", input), ("groundMask", floor), ("rayPos", ray), ("shieldMesh", shield), ("shieldArm", arm),
    ("futurePosObject", Inactive("Future", player, Vector3.zero)), ("velocityDecay", new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0))));
Add<KeyboardInput>(player, ("inputEvent", input));
Add<AnimStateController>(player, ("listened", state), ("shieldMesh", shield), ("shieldArm", arm), ("springFollowPoint", spring));

var energyPickup = Inactive("Energy pickup", null, new Vector3(0, 1, 1));
energyPickup.AddComponent<BoxCollider>();
var emitter = Add<EnergyEmitter>(Inactive("Emitter", energyPickup, Vector3.zero), ("energy", new GameObject("Energy", typeof(ParticleSystem)).GetComponent<ParticleSystem>()));
Add<Pickupable>(energyPickup, ("ID", 1), ("energyEmitter", emitter), ("tracker", ScriptableObject.CreateInstance<LevelProgressTracker>()), ("pickupEvent", pickup));

var ui = new GameObject("Energy display", typeof(RectTransform));
// Kept inactive for the same reason as the other roots: its scripts must not wake before the
// display fields are filled.
ui.SetActive(false);
var display = Add<EnergyRequiredDisplay>(ui, ("listened", shrine), ("lightShield", lightShield), ("shieldUI", new GameObject("Shield UI")),
    ("acquiredEnergyRing1", Ring()), ("acquiredEnergyRing2", Ring()), ("acquiredEnergyRing3", Ring()), ("acquiredEnergyRing4", Ring()),
    ("recuiredEnergyRing1", Ring()), ("recuiredEnergyRing2", Ring()), ("recuiredEnergyRing3", Ring()));
Add<UiEnergyReceiver>(ui, ("listened", pickup), ("energyRequiredDisplay", display));
var saver = new GameObject("Saver");
saver.SetActive(false);
Add<SaveOnExit>(saver, ("saveEvent", save));
Add<EnergySaver>(saver, ("listened", save), ("energyObject", ui));

// Activates the four roots only once every field is set, so Awake and OnEnable see complete
// references, at the latest at the next frame's start.
foreach (var go in new[] { player, energyPickup, ui, saver }) go.SetActive(true);
state.OnRaisedArgs += args => Console.WriteLine($"state: {((CharacterStateArgs)args).State}");
pickup.OnRaisedArgs += args => Console.WriteLine($"energy shown: {display.GetEnergy()}");

// Never reset, so the axis stays at 1 for every frame below.
UnityEngine.Input.SetAxis("Vertical", 1);
// 200 frames of 0.02 s make 4 s of game time, and with a fixed step of 0.02 s each frame runs
// exactly one FixedUpdate step.
for (int frame = 0; frame < 200; frame++) Engine.Frame(0.02f);
// Sends OnApplicationQuit to the live scripts, so any script that writes on quit has done so
// before the folder is listed.
Engine.Quit();
foreach (var file in Directory.GetFiles(Application.persistentDataPath)) Console.WriteLine($"saved: {file}");

static GameEvent Event() => ScriptableObject.CreateInstance<GameEvent>();

static GameObject Inactive(string name, GameObject parent, Vector3 localPosition)
{
    var go = new GameObject(name);
    // Roots start inactive, while children stay active so that they follow their parent's state
    // and wake with it.
    go.SetActive(parent != null);
    if (parent != null) go.transform.SetParent(parent.transform, false);
    go.transform.localPosition = localPosition;
    return go;
}

static void Box(string name, Vector3 center, Vector3 size)
{
    var go = Inactive(name, null, center);
    // The layer is set while the object is inactive, before the collider is added and the box is
    // activated.
    go.layer = LayerMask.NameToLayer("Floor");
    Add<BoxCollider>(go, ("size", size));
    go.SetActive(true);
}

static Image Ring() => new GameObject("Ring", typeof(RectTransform), typeof(Image)).GetComponent<Image>();

// Fields are set right after AddComponent; on an inactive object, Awake has not run yet when they
// are written.
static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
{
    var component = go.AddComponent<T>();
    foreach (var (field, value) in fields) Engine.Set(component, field, value);
    return component;
}
