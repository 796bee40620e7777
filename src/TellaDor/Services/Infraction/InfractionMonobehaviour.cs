/*
 * Base for infractions that run as Unity components. Subclasses implement Init and IsInfringing,
 * and call FireInfractionEvent to count an occurrence and notify OnInfraction listeners with this
 * instance. Dispose destroys the component.
 */
using UnityEngine;
using System;

namespace TellaDor.Services.Infraction
{
    public abstract class InfractionMonobehaviour : MonoBehaviour, IInfraction
    {
        [SerializeField]
        protected InfractionId id;
        [SerializeField]
        protected Category category;
        private int count = 0;

        protected bool _initialized;
        public InfractionId infractionId { get { return id; } }
        public Category Category { get { return category; } }

        public virtual int EventCount
        {
            get
            {
                return count;
            }
        }

        public event Action<IInfraction> OnInfraction;


        public abstract bool IsInfringing();

        public abstract void Init();

        protected virtual void FireInfractionEvent()
        {
            // The count grows even when nobody is subscribed, so EventCount includes every fired
            // event.
            count++;
            if(ObjectUtil.IsNotNull(OnInfraction))
                OnInfraction.Invoke(this);
        }

        public virtual void Dispose()
        {
            Destroy(this);
        }
    }
}
