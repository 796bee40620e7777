/*
 * Base for the GUI service. It turns the initialization result into the ready or failed event,
 * publishes GUI messages to the event hub and shows the splash screen named by the subclass. It
 * also sets logos on monitors and builds the atlas proxies listed in XML.
 */
using TellaDor.Exceptions;
using TellaDor.Factories;
using TellaDor.HUD;
using System;
using System.Xml;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
	public abstract class TellaDorGUIService : AbstractStateMachineGUIService
	{
		public static Color DefaultBlue = new Color(0, 0.670588255f, 1, 1);

		[Inject]
		protected IPOFactory _poFactory;

        public abstract string GetSplashScreenName();
		
		#region interface ISceneService
		public override event ServiceReady OnServiceReady;
		public override event ServiceInitializationFailed OnServiceFailed;
        protected override void InitializationCallback(bool result, int groupCode, int errorCode, string resultMessage)
        {
            if (result)
            {
                // The ready flag is set before handlers run, so they see the service ready.
                _IsServiceReady = true;
                if (OnServiceReady != null)
                {
                    OnServiceReady(this);
                }
            }
            else
            {
                if (OnServiceFailed != null)
                {
                    OnServiceFailed(this, groupCode, errorCode, resultMessage);
                }
            }
        }

        public override GameObject GetUIRoot()
        {
            return this.gameObject;
        }
		#endregion
		
		public override void NotifyEventMessage(IGUIServiceMessage guiMessage)
        {
            this._eventHUB.Publish<IGUIServiceMessage>(guiMessage);
        }

        public override void SMKOnDisable()
        {
            base.SMKOnDisable();
            // After the base disable, unused assets are unloaded and a garbage collection is
            // forced.
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        public override void Dispose()
        {
        }

        #region Public Methods

        public void CreateSplashScreen(Sprite logoTex)
        {
            ChangeScreen(GetSplashScreenName());
        }

        public void SetMonitorsLogo(Sprite logoTex)
        {
            foreach (HUDMonitor monitor in Monitors)
            {
                // The main monitor keeps its logo.
                if (this.m_MainMonitor != monitor)
                {
                    monitor.setLogo(logoTex);
                }
            }
        }

        public void GetLogo()
        {
        }
        #endregion

        #region Protected Methods
        public override void CreateAtlasCache(XmlNodeList atlases)
        {
            string proxyAtlasImplName = this.Configuration.GetStrValue("Configuration_ProxyAtlasImpl");
            // A missing or empty implementation name throws before any atlas is created.
            if (String.IsNullOrEmpty(proxyAtlasImplName))
            {
                throw new SMKException(TellaDor.Exceptions.ErrorCode.ERROR_CRITICAL, 1001, "ProxyAtlas implementation not defined in Configuration");
            }

            for (int i = 0; i < atlases.Count; i++)
            {
                XmlNode node = atlases.Item(i);
                ProxyAtlas proxyAtlas = _poFactory.Instantiate<ProxyAtlas>(proxyAtlasImplName);
                // Each node needs prefab, fromBundles and id attributes. With id "ui", prefab
                // "UIAtlas" and fromBundles "true", the atlas is named "UIAtlas.asset" and
                // registered as "ui.asset". It is not marked as from bundles, since only the exact
                // text "True" counts.
                proxyAtlas.atlasName = ((XmlNode)node.Attributes["prefab"]).Value + ".asset";
                proxyAtlas.fromBundles = ((XmlNode)node.Attributes["fromBundles"]).Value.Equals("True");
                atlasRegistry.Add(((XmlNode)node.Attributes["id"]).Value + ".asset", proxyAtlas);

                // Each proxy is pre-cached right after registration.
                proxyAtlas.PreCache();
            }
        }
        #endregion
	}
}
