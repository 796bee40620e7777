// Stand-in for Zenject 5's contexts: Context (a behaviour holding a container and its
// MonoInstallers), SceneContext (one per scene, child of the project context; what its container
// and its sub-containers create goes to the root of the context's scene) and ProjectContext (one
// for the application, made on first use, surviving scene loads with what its container creates,
// placed under it).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    public abstract class Context : MonoBehaviour
    {
        [SerializeField]
        List<MonoInstaller> _monoInstallers = new List<MonoInstaller>();

        /// <summary>The installers run, in this order, when the context is set up.</summary>
        public IEnumerable<MonoInstaller> Installers
        {
            get { return _monoInstallers; }
            set { _monoInstallers = value == null ? new List<MonoInstaller>() : value.ToList(); }
        }

        public abstract DiContainer Container { get; }

        internal SceneKernel Kernel { get; private set; }

        /// <summary>Installs into the container, injects the given game objects, makes the non-lazy instances and starts a kernel.</summary>
        protected void InstallAndStart(DiContainer container, IEnumerable<GameObject> injectedRoots,
            System.Action<DiContainer> preInstall = null, System.Action<DiContainer> postInstall = null)
        {
            container.BindInstance<Context>(this);
            preInstall?.Invoke(container);
            foreach (MonoInstaller installer in _monoInstallers)
            {
                if (installer != null && installer.enabled)
                {
                    container.Inject(installer);
                    installer.InstallBindings();
                }
            }
            postInstall?.Invoke(container);
            foreach (GameObject root in injectedRoots)
            {
                foreach (MonoBehaviour behaviour in DiContainer.InjectableBehaviours(root, true))
                {
                    // Installers were injected before installing; contexts take no injection.
                    if (!(behaviour is MonoInstaller) && !(behaviour is Context) && !(behaviour is SceneKernel))
                    {
                        container.Inject(behaviour);
                    }
                }
            }
            container.ResolveNonLazy();
            Kernel = gameObject.AddComponent<SceneKernel>();
            Kernel.Managers.Gather(container);
        }
    }

    /// <summary>Runs the handlers a context's container binds: Initialize at its Start (before the
    /// default-ordered behaviours' Start), the ticks each frame, Dispose when destroyed (scene unload).</summary>
    [DefaultExecutionOrder(-9000)]
    public class SceneKernel : MonoBehaviour
    {
        internal readonly KernelManagers Managers = new KernelManagers();

        void Start()
        {
            Managers.Initialize();
        }

        void Update()
        {
            Managers.Tick();
        }

        void FixedUpdate()
        {
            Managers.FixedTick();
        }

        void LateUpdate()
        {
            Managers.LateTick();
        }

        void OnDestroy()
        {
            Managers.Dispose();
        }
    }

    /// <summary>Runs first in its scene's Awake batch, so the scene's behaviours are injected before they wake.</summary>
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : Context
    {
        /// <summary>Bindings for the next scene context that runs, before its installers (used once).</summary>
        public static System.Action<DiContainer> ExtraBindingsInstallMethod;

        /// <summary>Run on the next scene context's container after its installers (used once).</summary>
        public static System.Action<DiContainer> ExtraPostInstallMethod;

        DiContainer _container;

        public override DiContainer Container
        {
            get { return _container; }
        }

        public bool HasInstalled
        {
            get { return _container != null; }
        }

        void Awake()
        {
            Run();
        }

        /// <summary>Builds the scene's container under the project context's, installs and injects the scene.</summary>
        public void Run()
        {
            if (HasInstalled)
            {
                return;
            }
            _container = new DiContainer(ProjectContext.Instance.Container);
            _container.SceneContextTransform = transform;
            _container.BindInstance(this);
            System.Action<DiContainer> preInstall = ExtraBindingsInstallMethod, postInstall = ExtraPostInstallMethod;
            ExtraBindingsInstallMethod = null;
            ExtraPostInstallMethod = null;
            InstallAndStart(_container, gameObject.scene.GetRootGameObjects(), preInstall, postInstall);
        }
    }

    public class ProjectContext : Context
    {
        /// <summary>Resources path of the prefab holding the project's context and installers (optional).</summary>
        public const string ProjectContextResourcePath = "ProjectContext";

        static ProjectContext _instance;

        DiContainer _container;

        public override DiContainer Container
        {
            get { return _container; }
        }

        public static bool HasInstance
        {
            get { return _instance != null; }
        }

        /// <summary>Made on first use from the "ProjectContext" resource prefab, or empty if there is none.</summary>
        public static ProjectContext Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject prefab = Resources.Load<GameObject>(ProjectContextResourcePath);
                    GameObject gameObject;
                    if (prefab != null)
                    {
                        bool wasActive = prefab.activeSelf;
                        prefab.SetActive(false);
                        gameObject = Object.Instantiate(prefab);
                        prefab.SetActive(wasActive);
                    }
                    else
                    {
                        gameObject = new GameObject("ProjectContext");
                        gameObject.SetActive(false);
                    }
                    Object.DontDestroyOnLoad(gameObject);
                    _instance = gameObject.GetComponent<ProjectContext>();
                    if (_instance == null)
                    {
                        _instance = gameObject.AddComponent<ProjectContext>();
                    }
                    _instance._container = new DiContainer();
                    // What the project's container creates goes under the context, so it survives scene loads.
                    _instance._container.DefaultParent = _instance.transform;
                    _instance._container.BindInstance(_instance);
                    _instance.InstallAndStart(_instance._container, new[] { gameObject });
                    gameObject.SetActive(true);
                }
                return _instance;
            }
        }
    }
}
