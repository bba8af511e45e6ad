// Stand-in for the engine's scene manager and for the UI, navigation, text and camera packages the
// scripts use: each type keeps what it is told; the agent moves straight to its destination.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        /// <summary>Carried out at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Host.RequestLoad(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Host.RequestLoad(sceneBuildIndex);
        public static Scene GetActiveScene() => Host.activeScene;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        float current;
        public float minValue = 0f;
        public float maxValue = 1f;
        public float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
    }
}

namespace UnityEngine.AI
{
    /// <summary>The path is ready at once and is a straight line to the destination.</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3? target;
        public float speed = 3.5f;
        public bool autoBraking = true;
        public bool pathPending => false;

        public Vector3 destination { get => target ?? transform.position; set => target = value; }
        public bool SetDestination(Vector3 target) { destination = target; return true; }
        public float remainingDistance => target.HasValue ? Vector3.Distance(transform.position, target.Value) : 0f;

        internal void Advance(float deltaTime)
        {
            if (target.HasValue) transform.position = Vector3.MoveTowards(transform.position, target.Value, speed * deltaTime);
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}

namespace Cinemachine
{
    public class CinemachineFreeLook : Behaviour
    {
        public Transform Follow;
        public Transform LookAt;
    }
}
