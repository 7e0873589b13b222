// Stand-in for Unity's scene manager, UI text and navigation agent (not Unity's code). Scenes are built in
// code by the builders that the host registers, not loaded from files.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static readonly Dictionary<int, Action> builders = new();
        static Scene active;
        static AsyncOperation loading;
        static int loadingIndex;

        public static Scene GetActiveScene() => active;

        // the old scene's objects are destroyed, then the new one is built
        public static void LoadScene(int index)
        {
            Engine.objects.Clear();
            active.buildIndex = index;
            builders[index]();
        }

        public static AsyncOperation LoadSceneAsync(int index)
        {
            loadingIndex = index;
            return loading = new AsyncOperation();
        }

        // the loading scene's progress rises each frame until it is done
        internal static void Step()
        {
            if (loading == null) return;
            loading.progress += 0.25f;
            if (loading.progress < 1f) return;
            loading.isDone = true;
            loading = null;
            LoadScene(loadingIndex);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.AI
{
    // walks straight to its destination; no mesh to find a path on
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped, autoBraking = true, pathPending;
        Vector3? target;

        public Vector3 destination
        {
            get => target ?? transform.position;
            set => target = value;
        }

        public float remainingDistance => target == null ? 0 : Vector3.Distance(transform.position, target.Value);

        void Update()
        {
            if (isStopped || target == null) return;
            float step = speed * Time.deltaTime;
            Vector3 left = target.Value - transform.position;
            transform.position = left.magnitude <= step ? target.Value : transform.position + left.normalized * step;
        }
    }
}
