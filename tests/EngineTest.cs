using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Traces.Tests
{
    /// <summary>Each test starts on a clean stand-in, with its own data folder and the log kept.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly List<string> Logs = new List<string>();
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "traces-tests", Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            Engine.Reset();
            Application.persistentDataPath = DataPath;
            Application.logMessageReceived += log;
        }

        public virtual void Dispose()
        {
            Application.logMessageReceived -= log;
            Engine.Reset();
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }

        private void log(string message, string stackTrace, LogType type) => Logs.Add(message);

        /// <summary>A scene object as a scene load makes it: built inactive, fields set, then activated.</summary>
        protected static T Make<T>(string name = null, GameObject on = null, params (string field, object value)[] fields) where T : Component
        {
            var go = on ?? new GameObject(name ?? typeof(T).Name);
            bool active = go.activeSelf;
            go.SetActive(false);
            var component = go.GetComponent<T>() ?? go.AddComponent<T>();
            foreach (var (field, value) in fields) Engine.Set(component, field, value);
            go.SetActive(active);
            return component;
        }

        protected static GameEvent Event() => ScriptableObject.CreateInstance<GameEvent>();

        /// <summary>What an event raises, heard through an EventResponder as the game's listeners hear it.</summary>
        protected static List<T> Heard<T>(GameEvent raised, Func<EventArgs, T> read)
        {
            var heard = new List<T>();
            var response = new ArgEvent();
            response.AddListener(a => heard.Add(read(a)));
            Make<EventResponder>("heard", null, ("listened", raised), ("response", response));
            return heard;
        }

        protected static void Frames(int count, float deltaTime = 0.02f)
        {
            for (int i = 0; i < count; i++) Engine.Frame(deltaTime);
        }
    }
}
