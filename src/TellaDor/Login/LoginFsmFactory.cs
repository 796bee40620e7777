/*
 * Builds the login state-machine object. It loads the UserInstructorLoginFSM prefab from
 * Resources, instantiates it, and has the Zenject container inject the new instance's components
 * before returning it.
 */
using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Log;
using UnityEngine;
using Zenject;

namespace TellaDor.Login
{
    /// <summary>
    ///  Login factory class
    /// </summary>
    [Obsolete]
    public class LoginFsmFactory : ILoginFsmFactory
    {
        [SerializeField]
        private Dictionary<string, string> loginPrefabsRegistry;

        protected IConfiguration configuration;
        protected DiContainer Container;
        public LoginFsmFactory(IConfiguration configuration, DiContainer container)
        {
            this.configuration = configuration;
            Container = container;
        }
        /// <summary>
        /// The product and country parameters are not read; every call loads the same prefab and
        /// returns a new instance.
        /// </summary>
        public GameObject CreateLoginFSM(string product, string country)
        {
            GameObject login = Resources.Load<GameObject>("UserInstructorLoginFSM");                        
            GameObject loginFsmViewInstance = GameObject.Instantiate(login);
            Container.InjectGameObject(loginFsmViewInstance, true);
            return loginFsmViewInstance;
        }

        public GameObject CreateLoginFSM()
        {
            // Passes the configured product key, and the configured language as the country
            // argument.
            return CreateLoginFSM(this.configuration.ProductModel.ProductKey, this.configuration.Language);
        }
    }
}
