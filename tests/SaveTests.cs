using System.IO;
using Traces;
using Traces.SaveSystem;
using UnityEngine;
using Xunit;

namespace Traces.Tests
{
    public class SaveTests : EngineTest
    {
        string SaveFile => Path.Combine(DataPath, "save.json");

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

            Engine.Reset();
            (menu, box, body) = BuildBox(Event());
            menu.Load();

            Assert.Equal((new Vector3(1, 2, 3), new Vector3(2, 2, 2)), (box.localPosition, box.localScale));
            Assert.True(box.localRotation == Quaternion.Euler(0, 90, 0));
            Assert.Equal((new Vector3(0, -4, 1), new Vector3(0, 1, 0)), (body.velocity, body.angularVelocity));
            menu.Delete();
            Assert.False(File.Exists(SaveFile));
            menu.Delete();
            Assert.Throws<FileNotFoundException>(menu.Load);
        }

        [Fact]
        public void QuittingSavesTheCurrentState()
        {
            var (menu, box, _) = BuildBox(Event());
            box.localPosition = new Vector3(5, 0, 0);
            Engine.Quit();
            box.localPosition = Vector3.zero;

            menu.Load();

            Assert.Equal(new Vector3(5, 0, 0), box.localPosition);
        }

        [Fact]
        public void SaveDataKeepsOneValuePerNameAndAMissingNameLeavesTheTarget()
        {
            var data = new SaveData();
            var (a, b, c) = (Make<Rigidbody>("A"), Make<Rigidbody>("B"), Make<Rigidbody>("C"));
            (a.velocity, b.velocity, c.velocity) = (Vector3.up, Vector3.right, Vector3.down);
            data.SetProperty("body", a);
            data.SetProperty("body", b);
            data = JsonUtility.FromJson<SaveData>(JsonUtility.ToJson(data));

            data.ApplyProperty("none", c);
            Assert.Equal(Vector3.down, c.velocity);
            data.ApplyProperty("body", c);
            Assert.Equal(Vector3.right, c.velocity);
            Assert.Null(data.GetProperty("none"));
        }
    }
}
