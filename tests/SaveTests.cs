/*
 * Tests the save system across separate runs: savers listen to a shared save event,
 * SaveAndLoadTestScript writes or reads the file under DataPath, and Engine.Reset clears the scene
 * between runs, so values only carry over through that file. BuildBox wires a small scene with
 * transform and rigidbody savers. Level wires one saver of each kind onto a full player, UI, level
 * and sanctuary setup, and returns an action that changes every saved value and a function that
 * prints them all. Continuing is covered through LoadingScreen, which builds a scene registered in
 * Engine.SceneBuilders and then raises the save event.
 */
using System;
using System.IO;
using System.Linq;
using Traces;
using Traces.SaveSystem;
using Traces.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Traces.Tests
{
    public class SaveTests : EngineTest
    {
        /// <summary>
        /// Path of the file that Delete is expected to remove.
        /// </summary>
        string SaveFile => Path.Combine(DataPath, "save.json");

        /// <summary>
        /// Both savers share the box prefix, and SaveOnExit hooks the same event to quitting;
        /// returns the menu script with the box transform and body.
        /// </summary>
        static (SaveAndLoadTestScript, Transform, Rigidbody) BuildBox(GameEvent save)
        {
            var body = Make<Rigidbody>("Box");
            Make<TransformSaver>(null, body.gameObject, ("listened", save), ("prefix", "box"));
            Make<RigidbodySaver>("BoxSaver", null, ("listened", save), ("prefix", "box"), ("target", body));
            Make<SaveOnExit>("Exit", null, ("saveEvent", save));
            return (Make<SaveAndLoadTestScript>("Menu", null, ("saveEvent", save)), body.transform, body);
        }

        [Fact]
        public void SavedPoseAndVelocitiesComeBackInANewRunAndDeleteRemovesTheSave()
        {
            var (menu, box, body) = BuildBox(Event());
            box.localPosition = new Vector3(1, 2, 3);
            box.localRotation = Quaternion.Euler(0, 90, 0);
            box.localScale = new Vector3(2, 2, 2);
            body.velocity = new Vector3(0, -4, 1);
            body.angularVelocity = new Vector3(0, 1, 0);
            menu.Save();

            // After the reset only the file carries the values; the rebuilt box has none of them
            // until Load applies them.
            Engine.Reset();
            (menu, box, body) = BuildBox(Event());
            menu.Load();

            // Local position, rotation, scale, velocity and angular velocity all come back;
            // rotation is compared with == because Unity's quaternion equality allows a small
            // error.
            Assert.Equal((new Vector3(1, 2, 3), new Vector3(2, 2, 2)), (box.localPosition, box.localScale));
            Assert.True(box.localRotation == Quaternion.Euler(0, 90, 0));
            Assert.Equal((new Vector3(0, -4, 1), new Vector3(0, 1, 0)), (body.velocity, body.angularVelocity));
            menu.Delete();
            Assert.False(File.Exists(SaveFile));
            // A second Delete with no file is expected to return normally, while Load then throws
            // FileNotFoundException.
            menu.Delete();
            Assert.Throws<FileNotFoundException>(menu.Load);
        }

        [Fact]
        public void QuittingSavesTheCurrentState()
        {
            var save = Event();
            var (menu, box, _) = BuildBox(save);
            box.localPosition = new Vector3(5, 0, 0);
            // Quitting runs SaveOnExit, so the box at x = 5 is written without any menu call.
            Engine.Quit();
            box.localPosition = Vector3.zero;
            var crate = Make<Rigidbody>("Crate");
            crate.velocity = Vector3.up;
            // This saver joins after the save, so its crate prefix has no entry and Load leaves
            // the crate's velocity as set.
            Make<RigidbodySaver>("CrateSaver", null, ("listened", save), ("prefix", "crate"), ("target", crate));

            menu.Load();

            Assert.Equal((new Vector3(5, 0, 0), Vector3.up), (box.localPosition, crate.velocity));
        }

        [Fact]
        public void SaveDataKeepsOneValuePerNameAndAMissingNameLeavesTheTarget()
        {
            var data = new SaveData();
            var (a, b, c) = (Make<Rigidbody>("A"), Make<Rigidbody>("B"), Make<Rigidbody>("C"));
            (a.velocity, b.velocity, c.velocity) = (Vector3.up, Vector3.right, Vector3.down);
            data.SetProperty("body", a);
            // A second SetProperty under the same name replaces the first, so b's velocity wins.
            data.SetProperty("body", b);
            // Round-tripping through JsonUtility checks that the stored values survive
            // serialization.
            data = JsonUtility.FromJson<SaveData>(JsonUtility.ToJson(data));

            // There is no entry named none, so c keeps its own velocity and GetProperty returns
            // null.
            data.ApplyProperty("none", c);
            Assert.Equal(Vector3.down, c.velocity);
            data.ApplyProperty("body", c);
            Assert.Equal(Vector3.right, c.velocity);
            Assert.Null(data.GetProperty("none"));
        }

        static GameObject Go(string name, bool active = true, GameObject parent = null)
        {
            var go = new GameObject(name);
            go.SetActive(active);
            if (parent) go.transform.parent = parent.transform;
            return go;
        }

        /// <summary>A level with every saver of Traces/SaveSystem; play makes progress, state reads it all.</summary>
        static (Action play, Func<string> state) Level(GameEvent save, LevelProgressTracker ruins, LevelProgressTracker sanctuary)
        {
            // idle fills every event field that the test never raises.
            var (idle, state, input, move, trail, shard) = (Event(), Event(), Event(), Event(), Event(), Event());
            var player = new GameObject("Player", typeof(Rigidbody), typeof(CapsuleCollider));
            // The player stays inactive while its components are added and configured, then
            // activates at once so they all enable with their fields already set.
            player.SetActive(false);
            var mesh = Go("Mesh", true, player);
            mesh.AddComponent<Animator>();
            var shieldGo = Go("ShieldMesh", true, mesh);
            shieldGo.AddComponent<Renderer>();
            var shield = Make<Shield>(null, shieldGo, ("listened", idle), ("shield", shieldGo),
                ("silverMaterial", new Material((Shader)null) { name = "silver" }), ("goldMaterial", new Material((Shader)null) { name = "gold" }));
            var cig = Make<CharacterIsGrounded>(null, player, ("listened", state), ("inputEvent", input), ("rayPosition", player.transform),
                ("walkMask", (LayerMask)1), ("rayRange", 2f), ("groundedDistanceThreshold", 2f));
            var cm = Make<CharacterMovement>(null, player, ("listened", move), ("rayPos", player.transform), ("shieldMesh", shieldGo.transform),
                ("shieldArm", mesh.transform), ("futurePosObject", Go("Future")));
            var csm = Make<CharacterStateManager>(null, player, ("listened", input), ("characterState", state), ("playerObject", player));
            var sss = Make<SurfSlideSwapper>(null, player);
            var values = ScriptableObject.CreateInstance<MovementValues>();
            var surf = Make<SurfController>(null, player, ("listened", idle), ("surfValues", values), ("shieldMesh", shieldGo.transform), ("meshPivot", mesh.transform));
            var slide = Make<SlideController>(null, player, ("listened", idle), ("slideValues", values), ("shieldMesh", shieldGo.transform), ("meshPivot", mesh.transform));
            surf.enabled = slide.enabled = false;
            var anim = Make<AnimStateController>(null, mesh, ("listened", state), ("shieldMesh", shieldGo.transform), ("shieldArm", mesh.transform), ("springFollowPoint", mesh.transform));
            player.SetActive(true);

            var energyGo = new GameObject("Energy", typeof(RectTransform));
            energyGo.SetActive(false);
            var shieldUI = Go("ShieldUI");
            var energy = Make<EnergyRequiredDisplay>(null, energyGo, ("listened", idle), ("lightShield", idle), ("shieldUI", shieldUI));
            // Engine.Set fills each listed Image field by name before the object activates.
            foreach (var ring in "acquiredEnergyRing1 acquiredEnergyRing2 acquiredEnergyRing3 acquiredEnergyRing4 recuiredEnergyRing1 recuiredEnergyRing2 recuiredEnergyRing3".Split())
                Engine.Set(energy, ring, energyGo.AddComponent<Image>());
            energyGo.SetActive(true);

            var boosts = Go("Boosts", false);
            var meters = new[] { Go("M1", false), Go("M2", false), Go("M3", false) };
            var display = Make<BoostDisplay>(null, boosts, ("boostMeter1", meters[0]), ("boostMeter2", meters[1]), ("boostMeter3", meters[2]),
                ("boostBackground1", boosts.AddComponent<Image>()), ("boostBackground2", boosts.AddComponent<Image>()), ("boostBackground3", boosts.AddComponent<Image>()));
            var pool = Make<ObjectPool>(null, boosts, ("prefab", Go("Boost", false)));
            var boostHolder = Make<BoostDisplayHolder>(null, boosts, ("objectPool", pool), ("boostDisplay", display));
            boosts.SetActive(true);

            // SanctuaryBehavior and SanctuaryHolder share one array of four stages, and only S0
            // starts active.
            var stages = new[] { Go("S0"), Go("S1", false), Go("S2", false), Go("S3", false) };
            var (level, sanct) = (Go("Level", false), Go("Sanctuary", false));
            var ui = Make<UISaver>("UI", null, ("listened", save));
            var lm = Make<LevelManager>(null, level, ("listened", shard), ("evilShards", idle), ("sanctuary", sanct), ("saveScript", ui));
            Make<LevelTrackerSaver>(null, level, ("listened", save));
            Make<SanctuaryBehavior>(null, sanct, ("LevelManagerTracker", level), ("trailEvent", trail), ("sanctuaryStates", stages), ("saveScript", ui));
            var sanctHolder = Make<SanctuaryHolder>(null, sanct, ("sanctuaryStates", stages), ("sanctuaryTracker", sanctuary));
            level.SetActive(true);
            sanct.SetActive(true);
            var trails = new[] { Go("Trail1", false), Go("Trail2", false) };
            Make<TrailBehavior>("Trails", null, ("listened", trail), ("firstTrail", trails[0]), ("secondTrail", trails[1]));
            var pickups = new[] { Go("P0"), Go("P1"), Go("P2") };
            var pickupHolder = Make<PickupHolder>("Pickups", null, ("pickups", pickups));
            var ruinStates = new[] { Go("R0"), Go("R1", false) };

            var savers = Go("Savers", false);
            // Adds a T to the inactive Savers object with the given fields plus the shared save
            // event as listened.
            void saver<T>(params (string, object)[] fields) where T : Component => Make<T>(null, savers, fields.Append(("listened", save)).ToArray());
            saver<BoostDisplaySaver>(("displayHolder", boostHolder));
            saver<CharacterIsGoundedSaver>(("cig", cig));
            saver<CharacterMovementSaver>(("cm", cm));
            saver<CharacterStateSaver>(("csm", csm));
            saver<EnergySaver>(("energyObject", energyGo));
            saver<PickupSaver>(("pickupHolder", pickupHolder));
            // RuinSaver is bound to ruin id 1 and to the ruins tracker passed in, so tests can
            // read that tracker directly.
            saver<RuinSaver>(("ruinID", 1), ("ruinTracker", ruins), ("ruinStates", ruinStates));
            saver<SantuarySaver>(("sanctuaryHolder", sanctHolder));
            saver<ShieldStatusSaver>(("shieldPlace", anim));
            saver<SurfingUnlockedSaver>(("sss", sss));
            saver<TrailSaver>(("trails", trails));
            savers.SetActive(true);

            // Moves every saved value off its starting state: two boost unlocks and shield
            // upgrades, airborne ground data, movement input, surfing, energy 6, one rebuilt ruin
            // and shard, toggled pickups and ruin stages, tracker ids 4 and 7, a hidden shield and
            // two UI flags.
            void play()
            {
                for (int i = 0; i < 2; i++) { display.UnlockBoost(); pool.Expand(); shield.UpgradeShield(); }
                cig.isGrounded = false;
                cm.SetIsWalking(false);
                cig.SetPosition(new() { Vector3.up, Vector3.right });
                cig.SetFloats(new() { 1, 2 });
                move.Raise(new InputEventArgs(new Vector3(1, 0, 1), 1));
                csm.ToggleSurfing(true);
                sss.ToggleUnlockSurfing(true);
                input.Raise(new CharacterInputArgs(CharacterStateManager.Input.ShieldDown));
                sss.Surf();
                energy.AddEnergy(6);
                lm.SetRuinRebuilt(1);
                shard.Raise();
                pickups[1].SetActive(false);
                ruinStates[0].SetActive(false);
                ruinStates[1].SetActive(true);
                ruins.PickUp(4);
                sanctuary.PickUp(7);
                shieldGo.SetActive(false);
                ui.setSubtitleTrue(UISaver.SubtitleSave.Sanctuary);
                ui.setImageTrue(UISaver.ImageSave.Walk);
            }
            string flags(GameObject[] gos) => string.Concat(gos.Select(g => g.activeSelf ? 1 : 0));
            // Joins every read-back value with '|' so one string comparison covers all savers; the
            // pool part counts how many of three Spawn calls return an object, and flags turns
            // active states into digits, such as 000 for the three inactive meters.
            return (play, () => string.Join("|", display.GetBoostsUnlocked(), flags(meters), Enumerable.Range(0, 3).Count(_ => pool.Spawn() != null),
                cig.isGrounded, string.Join(",", cig.GetPositions()), string.Join(",", cig.GetFloats()), cm.GetMoveDirection(), cm.GetDesiredRotation().eulerAngles,
                cm.GetIsWalking(), csm.currentState, string.Join(",", csm.getBoolState()), energy.GetEnergy(), shieldUI.activeSelf, lm.GetRuinRebuilt(),
                lm.GetCollectables(), flags(stages), flags(trails), flags(pickups), flags(ruinStates), string.Join(",", ruins.GetPickedUpList()),
                string.Join(",", sanctuary.GetPickedUpList()), shieldGo.activeSelf, shield.getTexture(), shieldGo.GetComponent<Renderer>().sharedMaterial?.name,
                sss.GetIsSurfingUnlocked(), sss.GetIsSurfing(), surf.enabled, ui.getSubtitle(UISaver.SubtitleSave.Sanctuary), ui.getImage(UISaver.ImageSave.Walk)));
        }

        /// <summary>
        /// Each call creates a new tracker asset, so no ids carry over between runs.
        /// </summary>
        static LevelProgressTracker Tracker() => ScriptableObject.CreateInstance<LevelProgressTracker>();

        [Fact]
        public void EverySaverRestoresTheLevelInANewRun()
        {
            var save = Event();
            var (play, state) = Level(save, Tracker(), Tracker());
            new GameObject("Ground", typeof(BoxCollider)).transform.position = new Vector3(0, -2, 0);
            Frames(1);
            // fresh is read after one frame with the ground in place, before play changes
            // anything.
            var fresh = state();
            play();
            var saved = state();
            Make<SaveAndLoadTestScript>("Menu", null, ("saveEvent", save)).Save();

            Engine.Reset();
            save = Event();
            // The builder reruns Level for the loaded scene and rebinds state to the new objects,
            // so the assert below reads the restored level.
            Engine.SceneBuilders["Level"] = () => (_, state) = Level(save, Tracker(), Tracker());
            Make<LoadingScreen>(null, Go("Loading", false), ("saveEvent", save)).LoadSceneWithSave("Level");
            // Three frames let the scene build and the save event reach the savers.
            Frames(3);

            Assert.Equal(saved, state());
            // Every part of the state string must differ after play, so a saver that restored
            // nothing cannot pass by chance.
            Assert.All(fresh.Split('|').Zip(saved.Split('|')), part => Assert.NotEqual(part.First, part.Second));

            // A save without the level's keys, as one taken before its savers were added, leaves it fresh.
            Engine.Reset();
            BuildBox(Event()).Item1.Save();
            Engine.Reset();
            save = Event();
            // The ground is rebuilt here because fresh was read with it present.
            Engine.SceneBuilders["Level"] = () => { (_, state) = Level(save, Tracker(), Tracker()); new GameObject("Ground", typeof(BoxCollider)).transform.position = new Vector3(0, -2, 0); };
            Make<LoadingScreen>(null, Go("Loading", false), ("saveEvent", save)).LoadSceneWithSave("Level");
            Frames(4);
            Assert.Equal(fresh, state());
        }

        [Fact]
        public void ContinueWithASaveTakenWhileGlidingRestoresTheSaversAfterTheState()
        {
            var save = Event();
            var (play, _) = Level(save, Tracker(), Tracker());
            Frames(1);
            play();
            var csm = GameObject.Find("Player").GetComponent<CharacterStateManager>();
            // Gliding is set on both the toggle and the current state just before saving.
            csm.ToggleGliding(true);
            csm.currentState = CharacterState.Gliding;
            Make<SaveAndLoadTestScript>("Menu", null, ("saveEvent", save)).Save();

            Engine.Reset();
            save = Event();
            Engine.SceneBuilders["Level"] = () => Level(save, Tracker(), Tracker());
            Make<LoadingScreen>(null, Go("Loading", false), ("saveEvent", save)).LoadSceneWithSave("Level");
            Frames(3);

            // The energy of 6 from play is the value checked after continuing from the gliding
            // save.
            Assert.Equal(6, GameObject.Find("Energy").GetComponent<EnergyRequiredDisplay>().GetEnergy());
        }

        [Fact]
        public void LoadingOntoATrackerThatHoldsIdsLeavesOnlyTheSavedIds()
        {
            var (save, ruins, sanctuary) = (Event(), Tracker(), Tracker());
            var (play, _) = Level(save, ruins, sanctuary);
            Frames(1);
            play();
            var menu = Make<SaveAndLoadTestScript>("Menu", null, ("saveEvent", save));
            menu.Save();
            // Id 9 is added after the save; the two loads must remove it and must not duplicate 4
            // or 7.
            ruins.PickUp(9);
            sanctuary.PickUp(9);
            menu.Load();
            menu.Load();

            Assert.Equal(new[] { 4, 7 }, ruins.GetPickedUpList().Concat(sanctuary.GetPickedUpList()));
        }

        [Fact]
        public void ContinueLoadsTheLevelThenRaisesTheSaveForItsSavers()
        {
            var (menu, box, _) = BuildBox(Event());
            box.localPosition = new Vector3(3, 0, 0);
            menu.Save();
            Engine.Reset();

            var save = Event();
            Engine.SceneBuilders["Level"] = () => BuildBox(save);
            var button = Go("Load");
            var hider = Make<HideLoadButtonWithoutSave>("MainMenu", null, ("loadButton", button));
            var loading = Make<LoadingScreen>(null, Go("Loading", false), ("saveEvent", save));
            // With a save file on disk, the main menu shows its load button after one frame.
            Frames(1);
            Assert.True(button.activeSelf);
            loading.LoadSceneWithSave("Level");
            // The loading screen object turns on as soon as loading starts.
            Assert.True(loading.gameObject.activeSelf);
            Frames(2);
            // Two frames in, the level is not built yet; the third frame builds it with the loaded
            // position in place.
            Assert.Null(GameObject.Find("Box"));
            Frames(1);

            Assert.Equal(new Vector3(3, 0, 0), GameObject.Find("Box").transform.localPosition);
            // The menu's component counts as destroyed once the level has replaced its scene.
            Assert.False(hider);
        }

        [Fact]
        public void LoadButtonFollowsTheSaveFileOnEachEnable()
        {
            var button = Go("Load");
            var menu = Make<HideLoadButtonWithoutSave>("MainMenu", null, ("loadButton", button)).gameObject;
            Frames(1);
            // With no save file, the button starts hidden.
            Assert.False(button.activeSelf);
            menu.SetActive(false);
            // Each re-enable checks the file again: writing an empty SaveData shows the button,
            // and deleting the file hides it.
            SaveSystemUtilities.Save(new SaveData());
            menu.SetActive(true);
            Assert.True(button.activeSelf);
            menu.SetActive(false);
            SaveSystemUtilities.Delete();
            menu.SetActive(true);
            Assert.False(button.activeSelf);
        }
    }
}
