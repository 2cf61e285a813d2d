using Traces;
using UnityEngine;

public class InitializeSpawnPoint : MonoBehaviour
{
  [SerializeField] private SpawnPoint sp;
  [SerializeField] private GameEvent ge;

  // Start is called before the first frame update
  void Start()
  {
    // Announces this spawn point once, at start, to listeners of ge.
    ge.Raise(new SpawnPointArgs(sp));
  }
}
