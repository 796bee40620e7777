// Stand-in for Zenject 5's kernel interfaces and managers: a context gathers its own container's
// IInitializable, ITickable, ILateTickable, IFixedTickable and IDisposable bindings once installed,
// initialises them at start, ticks them each frame and disposes them when it goes away.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenject
{
    public interface IInitializable
    {
        void Initialize();
    }

    public interface ITickable
    {
        void Tick();
    }

    public interface ILateTickable
    {
        void LateTick();
    }

    public interface IFixedTickable
    {
        void FixedTick();
    }

    internal class KernelManagers
    {
        List<IInitializable> _initializables;
        List<ITickable> _tickables;
        List<ILateTickable> _lateTickables;
        List<IFixedTickable> _fixedTickables;
        List<IDisposable> _disposables;

        public bool Initialized { get; private set; }

        public bool Disposed { get; private set; }

        /// <summary>Makes the bound handlers (the container's own bindings only).</summary>
        public void Gather(DiContainer container)
        {
            _initializables = Local<IInitializable>(container);
            _tickables = Local<ITickable>(container);
            _lateTickables = Local<ILateTickable>(container);
            _fixedTickables = Local<IFixedTickable>(container);
            _disposables = Local<IDisposable>(container);
        }

        static List<T> Local<T>(DiContainer container)
        {
            // One handler bound under several contracts or statements is run once.
            return container.ResolveAll(new InjectContext(container, typeof(T)) { LocalOnly = true })
                .Cast<T>().Distinct().ToList();
        }

        public void Initialize()
        {
            if (Initialized || _initializables == null)
            {
                return;
            }
            Initialized = true;
            foreach (IInitializable initializable in _initializables)
            {
                initializable.Initialize();
            }
        }

        public void Tick()
        {
            if (Initialized && !Disposed)
            {
                _tickables.ForEach(t => t.Tick());
            }
        }

        public void LateTick()
        {
            if (Initialized && !Disposed)
            {
                _lateTickables.ForEach(t => t.LateTick());
            }
        }

        public void FixedTick()
        {
            if (Initialized && !Disposed)
            {
                _fixedTickables.ForEach(t => t.FixedTick());
            }
        }

        public void Dispose()
        {
            if (Disposed || _disposables == null)
            {
                return;
            }
            Disposed = true;
            foreach (IDisposable disposable in _disposables)
            {
                disposable.Dispose();
            }
        }
    }
}
