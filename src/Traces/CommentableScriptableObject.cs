using UnityEngine;

namespace Traces
{
    /// <summary>
    /// An asset carrying a note on what it is for; the game never reads it.
    /// </summary>
    public abstract class CommentableScriptableObject : ScriptableObject
    {
        [SerializeField]
        private string comment;
    }
}
