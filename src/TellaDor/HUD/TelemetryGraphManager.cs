/*
 * Base for components that plot telemetry values over time on a Graph. A coroutine starts only
 * once injection has happened, the panel is enabled and the telemetry service is ready or already
 * subscribed. Each start calls the subclass's CreateChannels to register channels; each stop, on
 * disable or when the service is no longer ready, ends the coroutine and clears them. Channel
 * indices therefore restart at 0 on every start.
 */
using UnityEngine;
using System.Collections;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using System.Collections.Generic;
using Zenject;

namespace TellaDor.HUD
{
    [RequireComponent(typeof(Graph))]
    public abstract class TelemetryGraphManager : MonoBehaviour
    {

        private TellaDor.Services.IGlobalTelemetryService _globalTelemetryService;
        /// <summary>
        /// Set by the ready event and cleared in FinalizedGraphSimulation, so after a disable a
        /// restart depends on AmSubscribedToService.
        /// </summary>
        private bool _telemetryReady;
        private bool _initialized;
        private bool _panelEnabled;
        private bool _isRunning;

        /// <summary>
        /// Kept so FinalizedGraphSimulation can stop this exact coroutine instance.
        /// </summary>
        IEnumerator updateGraphCoroutine;
        Graph graph;
        List<TelemetryToGraph> channels;
        protected abstract void CreateChannels();
        /// <summary>
        /// Samples per second; at the default of 3, a point is added about every 0.33 s.
        /// </summary>
        public float fps = 3;

        /// <summary>
        /// RequireComponent makes sure a Graph is present to fetch here.
        /// </summary>
        void Awake()
        {
            graph = GetComponent<Graph>();
        }

        /// <summary>
        /// Subscribes to the service's ready and not-ready events, then tries to start. If OnEnable
        /// ran earlier, it returned early because _initialized was false, so this call covers that
        /// case.
        /// </summary>
        [Inject]
        void Inject(IGlobalTelemetryService globalTelemetryService)
        {
            this._globalTelemetryService = globalTelemetryService;
            _globalTelemetryService.OnSceneTelemetryServiceReady += OnReadyTelemetryService;
            _globalTelemetryService.OnSceneTelemetryServiceNoReady += OnNoReadyTelemetryService;
            _initialized = true;

            InitializeGraphSimulation();
        }

        /// <summary>
        /// id is the index a channel got from AddChannel, which follows call order in
        /// CreateChannels.
        /// </summary>
        public void ShowChannel(int id, bool isVisible)
        {
            graph.SetChannelVisible(id, isVisible);
        }

        /// <summary>
        /// The index is the list count before the add, so the first call gets 0, the second 1, and
        /// so on; the same index is used for the graph channel.
        /// </summary>
        protected void AddChannel(UnityEngine.Color c, TelemetryId telemetryId, bool useSecondYaxis)
        {
            if (channels == null)
            {
                channels = new List<TelemetryToGraph>();
            }

            var channelInx = channels.Count;
            channels.Add(new TelemetryToGraph(channelInx, telemetryId));

            graph.CreateChannel(channelInx, c, useSecondYaxis);
        }

        /// <summary>
        /// The loop ends when _isRunning is set false or when StopCoroutine is called.
        /// </summary>
        IEnumerator UpdateGraph()
        {
            _isRunning = true;
            // Computed once per start, so a change to fps takes effect only on the next start.
            var wait = new WaitForSeconds(1/fps);
            while (_isRunning)
            {
                // Read once per tick so every channel's point in that tick shares the same x
                // value.
                var time = Time.timeSinceLevelLoad;
                for (var i = 0; i < channels.Count; i++)
                {
                    var ch = channels[i];

                    ch.UpdateValue(_globalTelemetryService);
                    Vector2 a = new UnityEngine.Vector2(time, ch.value);
                    graph.AddPoint(ch.channelId, a);

                }
                graph.Refresh();
                yield return wait;
            }
        }

        /// <summary>
        /// Whichever of Inject, OnEnable and the ready event comes last will pass all the checks in
        /// InitializeGraphSimulation and start plotting.
        /// </summary>
        void OnEnable()
        {
            _panelEnabled = true;
            InitializeGraphSimulation();
        }

        void OnDisable()
        {
            _panelEnabled = false;
            FinalizedGraphSimulation();
        }

        /// <summary>
        /// Clearing _initialized makes any later not-ready event do nothing. The handlers are
        /// removed so the service does not keep calling a destroyed object.
        /// </summary>
        void OnDestroy()
        {
            _initialized = false;
            if (ObjectUtil.IsNotNull(_globalTelemetryService))
            {
                _globalTelemetryService.OnSceneTelemetryServiceReady -= OnReadyTelemetryService;
                _globalTelemetryService.OnSceneTelemetryServiceNoReady -= OnNoReadyTelemetryService;
            }
        }

        void OnReadyTelemetryService()
        {
            _telemetryReady = true;

            InitializeGraphSimulation();
        }

        /// <summary>
        /// Ignored before Inject has run and after OnDestroy.
        /// </summary>
        void OnNoReadyTelemetryService()
        {
            if (!_initialized)
                return;

            FinalizedGraphSimulation();
        }

        /// <summary>
        /// Runs on disable and on not-ready. It is fine to call when nothing is running: the stop
        /// is skipped and only the channels are cleared.
        /// </summary>
        void FinalizedGraphSimulation()
        {
            _telemetryReady = false;
            if (_isRunning)
            {
                StopCoroutine(updateGraphCoroutine);
                _isRunning = false;
            }
            RemoveChannels();
        }

        /// <summary>
        /// Each channel is hidden in the graph before the list is emptied, so the next
        /// CreateChannels starts again at index 0.
        /// </summary>
        void RemoveChannels()
        {
            if (ObjectUtil.IsNotNull(channels))
            {
                for (var i = 0; i < channels.Count; i++)
                {
                    graph.SetChannelVisible(channels[i].channelId, false);
                }
                channels.Clear();
            }
        }

        /// <summary>
        /// Checks run in this order: injected, then telemetry available, then panel enabled and not
        /// already running. The last check stops CreateChannels from adding duplicate channels.
        /// </summary>
        void InitializeGraphSimulation()
        {
            if (!_initialized)
                return;
            //Si cuando se activa el panel ya existe el enganche a los eventos y la simulacion arranco...
            if (_telemetryReady || _globalTelemetryService.AmSubscribedToService())
            {
                //...tenemos que lanzar el corrutina que se encarga de dibujar la grafica
                if (_panelEnabled && !_isRunning)
                {
                    // Channels are created just before the coroutine starts, because UpdateGraph
                    // iterates over the channels list.
                    CreateChannels();
                    updateGraphCoroutine = UpdateGraph();
                    StartCoroutine(updateGraphCoroutine);
                }
            }
        }

        /// <summary>
        /// Links a graph channel index to the telemetry id it plots; value holds the most recent
        /// sample.
        /// </summary>
        private class TelemetryToGraph
        {
            public int channelId;
            public TelemetryId telemetryId;
            public float value;

            public TelemetryToGraph(int channelId, TelemetryId telemetryId)
            {
                this.channelId = channelId;
                this.telemetryId = telemetryId;
            }

            public void UpdateValue(IGlobalTelemetryService telemetry)
            {
                this.value = telemetry.GetValue(this.telemetryId);
            }
        }
    }
}
