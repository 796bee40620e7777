/*
 * Drives the training-server session from both ends. Interop services come either from a fully
 * booted container (BootTests.Boot) or from a smaller one that ComposeServices builds from the ST
 * product configuration. Small FSMs loaded from XML run the PlayMaker actions that sign in, begin
 * and end exercises, cancel, read and write context variables, publish on the event hub, and run
 * the batch and the restart. Fsm injects the new object before its first frame. Send runs one
 * frame after every event, so a test can assert ActiveStateName right away. Files a test writes go
 * to a per-instance temporary folder that Dispose removes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.Interop;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The training-server session (the interop service the product file binds, through the SOAP
    /// stand-in or the recorded replies; the FSM actions that sign in and begin and end an exercise;
    /// asynchronous web-service calls) and the session's FSM plumbing (context actions, the session
    /// batch, the restart).
    /// </summary>
    [Collection("Unity")]
    public class SessionTests : IDisposable
    {
        /// <summary>
        /// One folder per test instance. Only the batch and recorded-reply tests use it, which is
        /// why Dispose checks that it exists before deleting it recursively.
        /// </summary>
        private readonly string tempDir = Path.Combine(Path.GetTempPath(), "simulator-session-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(tempDir))
            {
                Directory.Delete(tempDir, true);
            }
        }

        private static string TestData(string file)
        {
            // Test data is looked up under Data beside the test assembly, so the result does not
            // depend on the current directory.
            return Path.Combine(AppContext.BaseDirectory, "Data", file);
        }

        /// <summary>
        /// An FSM of the given definition on a new object whose actions the container injects
        /// (FsmInjector, as on the product's FSM prefabs), started.
        /// </summary>
        internal static PlayMakerFSM Fsm(DiContainer container, string definitionXml)
        {
            var owner = new GameObject("Fsm");
            // The definition is loaded before FsmInjector is added and the object injected, so the
            // actions exist when injection reaches them. The frame that follows runs the start
            // state with its services in place.
            owner.AddComponent<PlayMakerFSM>().LoadDefinition(definitionXml);
            owner.AddComponent<FsmInjector>();
            container.InjectGameObject(owner);
            UnityPlayer.Frame();
            return owner.GetComponent<PlayMakerFSM>();
        }

        private static PlayMakerFSM TrainingSessionFsm(DiContainer container)
        {
            return Fsm(container, File.ReadAllText(TestData("fsm/TrainingSession.xml")));
        }

        private static void Send(PlayMakerFSM fsm, string eventName)
        {
            // Sequences such as SignIn then Begin rely on this frame: without it the new state's
            // actions would not have run when the next line asserts or sends.
            fsm.SendEvent(eventName);
            UnityPlayer.Frame();
        }

        /// <summary>
        /// What the fleet's checks of this simulator leave in the context (behind the licence).
        /// </summary>
        private static void IdentifySimulator(IContextService context)
        {
            // These values identify the station to the interop service. The first refusal case
            // below leaves them out, and the sign-in is refused.
            context.SetVariableValue("Simulator_Serial_Number", "SN-0042");
            context.SetVariableValue("Simulator_HWID", "HW-0042");
            context.SetVariableValue("Simulator_IP", "127_0_0_1");
            SimulatorInfo info = ScriptableObject.CreateInstance<SimulatorInfo>();
            info.SerialNumber = "SN-0042";
            context.CurrentSimulatorInfo = info;
        }

        private static void IdentifyPeople(IContextService context, string instructorFingerprint)
        {
            // Only the instructor's fingerprint varies between callers. Null makes the server
            // refuse the student's login.
            context.CurrentStudent.ID = "52998224725";
            context.CurrentStudent.FingerprintTextFIR = "FIR-STUDENT";
            context.CurrentInstructor.ID = "11144477735";
            context.CurrentInstructor.FingerprintTextFIR = instructorFingerprint;
        }

        /// <summary>
        /// The global services as the product ST takes them, with its interop service, composed
        /// directly (they stand behind the licence).
        /// </summary>
        private static DiContainer ComposeServices(Action<IConfiguration> configure = null)
        {
            // The reset comes first so that objects and state from an earlier test do not reach
            // this container.
            UnityPlayer.Reset();
            Application.dataPath = BootScene.FindDataPath();
            // The ST configuration is read from the data folder set just above. configure may then
            // override values, for example switch web services off, before anything is bound.
            IConfiguration configuration = new ConfigurationFromFile("ST");
            configure?.Invoke(configuration);
            var container = new DiContainer();
            container.Bind<IConfiguration>().FromInstance(configuration);
            // The student and instructor profiles are bound as the instances the product model
            // holds, so every resolve shares them.
            container.Bind<IStudent>().FromInstance(configuration.ProductModel.StudentProfileType);
            container.Bind<IInstructor>().FromInstance(configuration.ProductModel.InstructorProfileType);
            container.Bind<ErrorResolver>().AsSingle();
            container.Bind<IContextService>().To<ContextService>().AsSingle();
            // The coroutine service is a component, so it gets its own new GameObject to live on.
            container.Bind<ICoroutineService>().To<CoroutineService>().FromNewComponentOnNewGameObject().AsSingle();
            return container;
        }

        #region Login and training-server session

        [Fact]
        public void TheSimulatorSignsInAndAnExerciseBeginsAndEndsWithTheTrainingServer()
        {
            DiContainer container = BootTests.Boot();
            var interop = container.Resolve<IInteropService>();
            // The booted interop service must also be listed as an ITickable, as the same
            // instance, so that Zenject ticks it every frame.
            Assert.Contains((ITickable)interop, container.ResolveAll<ITickable>());
            var context = container.Resolve<IContextService>();
            IdentifySimulator(context);
            IdentifyPeople(context, "FIR-INSTRUCTOR");
            PlayMakerFSM session = TrainingSessionFsm(container);

            // The sign-in succeeds only because the simulator and both people were identified
            // above.
            Send(session, "SignIn");
            Assert.Equal("SignedIn", session.ActiveStateName);

            var results = new List<IInterOpResult>();
            // Results come through OnInteropResult. results.Single() right after Login shows that
            // here the reply arrives within the call, before Login returns.
            interop.OnInteropResult += results.Add;
            interop.Login(context.CurrentStudent, context.CurrentInstructor);
            LoginInteropResult login = Assert.IsType<LoginInteropResult>(results.Single());
            Assert.True(login.Success);
            Assert.Equal(LOGIN_CODES.LOGIN_CONTINUE, login.loginCodes);
            // Unsubscribing keeps later session events from adding to the list.
            interop.OnInteropResult -= results.Add;

            Send(session, "Begin");
            Assert.Equal("Driving", session.ActiveStateName);
            // Beginning stores in the context a SessionID that starts with the student's ID, plus
            // a begin time.
            Assert.StartsWith("52998224725-", context.GetVariableValue<string>("SessionID"));
            Assert.False(string.IsNullOrEmpty(context.GetVariableValue<string>("SessionBeginTime")));

            Send(session, "End");
            Assert.Equal("Done", session.ActiveStateName);
        }

        [Fact]
        public void RefusalsOfTheTrainingServerComeBackAsInteropErrors()
        {
            // The simulator does not name its serial number: the sign-in is refused with the
            // server's message in the popup data.
            DiContainer container = BootTests.Boot();
            // A fresh boot with nothing identified. SignIn lands in Error, and the session FSM
            // leaves the refusal as PopUpData in its InteropError object variable.
            PlayMakerFSM session = TrainingSessionFsm(container);
            Send(session, "SignIn");
            Assert.Equal("Error", session.ActiveStateName);
            PopUpData popup = (PopUpData)session.FsmVariables.GetFsmObject("InteropError").Value;
            Assert.Equal("Simulator not identified", popup.message);

            // A student login without the instructor's fingerprint: a login error in the interop
            // group with the server's code.
            container = BootTests.Boot();
            var interop = container.Resolve<IInteropService>();
            var context = container.Resolve<IContextService>();
            IdentifySimulator(context);
            IdentifyPeople(context, null);
            IInterOpResult result = null;
            // The handler keeps only the latest result, and the checks below read it right after
            // Login returns.
            interop.OnInteropResult += r => result = r;
            interop.Login(context.CurrentStudent, context.CurrentInstructor);
            Assert.False(result.Success);
            Assert.Equal(LOGIN_CODES.LOGIN_ERROR, ((LoginInteropResult)result).loginCodes);
            Assert.Equal(ErrorCodes.GROUP_INTEROP, result.ErrorGroup);
            Assert.Equal(1, result.ErrorCode);

            // The session ended must be the one the server began: another id is refused, with an
            // Exit button because the session cannot go on.
            IdentifyPeople(context, "FIR-INSTRUCTOR");
            // A new session FSM on the same container, now with the fingerprint, so that sign-in
            // and begin succeed before the ID is changed.
            session = TrainingSessionFsm(container);
            Send(session, "SignIn");
            Send(session, "Begin");
            // Overwriting SessionID between Begin and End makes End name a session the server
            // never began.
            context.SetVariableValue("SessionID", "52998224725-unknown");
            Send(session, "End");
            Assert.Equal("Error", session.ActiveStateName);
            popup = (PopUpData)session.FsmVariables.GetFsmObject("InteropError").Value;
            Assert.Equal("Unknown session 52998224725-unknown", popup.message);
        }

        [Fact]
        public void WithoutWebServicesTheInteropServiceAnswersFromTheRecordedReplies()
        {
            // Setting Configuration_EnableWebservices to 0 before anything is bound makes
            // LegacyProInteropService answer from reply files under the data path rather than from
            // the server.
            DiContainer container = ComposeServices(c => c.SetStrValue("Configuration_EnableWebservices", "0"));
            container.Bind<IInteropService>().To<LegacyProInteropService>().AsSingle();
            var interop = container.Resolve<IInteropService>();
            var context = container.Resolve<IContextService>();
            IdentifySimulator(context);
            IdentifyPeople(context, "FIR-INSTRUCTOR");
            var results = new List<IInterOpResult>();
            interop.OnInteropResult += results.Add;

            // One call for each step of a session, in the order a real session takes.
            interop.InitialLogin();
            interop.BeginExercise();
            interop.EndExercise(null);
            interop.Logout();

            Assert.Equal(new[] { "InitialLoginInteropResult", "BeginExerciseInteropResult", "EndResult", "LogoutInteropResult" },
                results.Select(r => r.GetType().Name));
            Assert.All(results, r => Assert.True(r.Success));
            // The recorded begin reply is what put SessionID into the context.
            Assert.Equal("RECORDED-SESSION-1", context.GetVariableValue<string>("SessionID"));

            // A recorded sign-in reply that is missing is an interop error of the interop group; a
            // missing session reply is only logged, no result.
            results.Clear();
            // Pointing dataPath at the empty temporary folder leaves no recorded reply to find.
            Application.dataPath = tempDir;
            interop.BeginExercise();
            interop.EndExercise(null);
            // Begin and end with no reply file produce no result at all; only the sign-in reports
            // its missing file.
            Assert.Empty(results);
            interop.InitialLogin();
            IInterOpResult missing = results.Single();
            Assert.False(missing.Success);
            Assert.Equal(ErrorCodes.GROUP_INTEROP, missing.ErrorGroup);
            Assert.Equal(ErrorCodes.CODE_INTEROP_UNKNOWN_ERROR, missing.ErrorCode);
            // The message starts with the bracketed interop error code and names the reply file it
            // could not read.
            Assert.StartsWith("Error [31.0]", missing.Message);
            Assert.Contains("initialLoginResponse.xml", missing.Message);
        }

        [Fact]
        public void TheFakeAndTheEditorLoginsHandTheProductsFirstExerciseAsAFreePractice()
        {
            DiContainer container = ComposeServices();
            // After GlobalInitialization, FakeInteropService.Login ignores its null student and
            // instructor and answers with free-practice screen data.
            container.Bind<IInteropService>().To<FakeInteropService>().AsSingle();
            var interop = container.Resolve<IInteropService>();
            interop.GlobalInitialization();
            IInterOpResult login = null;
            interop.OnInteropResult += r => login = r;

            interop.Login(null, null);

            Assert.True(login.Success);
            var practice = Assert.IsType<FreePracticeScreenData>(login.PayLoad);
            Assert.Equal("FREE_TRUCK", ((ExerciseTemplate)practice.ExerciseConfiguration.ExerciseTemplate).Id);
            // The same login also names the current student in the context.
            Assert.Equal("menu_guest", container.Resolve<IContextService>().CurrentStudent.Name);

            // EditorLoginAction stores the same free-practice data in LoginResponse and sends
            // SuccessEvent, which moves the FSM to Menu.
            PlayMakerFSM editor = Fsm(container,
                "<fsm name='EditorLogin' start='Login'><variables><object name='LoginResponse'/></variables>"
                + "<state name='Login'><action type='TellaDor.PlayMaker.Actions.EditorLoginAction'>"
                + "<field name='SuccessEvent' event='LoggedIn'/><field name='LoginResponse' var='LoginResponse'/></action>"
                + "<transition event='LoggedIn' to='Menu'/></state><state name='Menu'/></fsm>");
            // A frame beyond the one Fsm runs, so the login action can finish and the LoggedIn
            // transition can be taken.
            UnityPlayer.Frame();
            Assert.Equal("Menu", editor.ActiveStateName);
            practice = (FreePracticeScreenData)editor.FsmVariables.GetFsmObject("LoginResponse").Value;
            Assert.Equal("FREE_TRUCK", ((ExerciseTemplate)practice.ExerciseConfiguration.ExerciseTemplate).Id);
        }

        [Fact]
        public void ACancelledExerciseContinuesUnderItsOwnNameAndLetsGoOfTheInteropResults()
        {
            DiContainer container = ComposeServices();
            container.Bind<IInteropService>().To<FakeInteropService>().AsSingle();
            var interop = container.Resolve<IInteropService>();
            interop.GlobalInitialization();
            var log = new List<string>();
            // Every Unity log message is collected so the test can check what the cancel action
            // reported.
            Application.logMessageReceived += (message, stack, type) => log.Add(message);

            PlayMakerFSM cancel = Fsm(container,
                "<fsm name='Cancel' start='Driving'><state name='Driving'><action type='TellaDor.PlayMaker.Actions.CancelExerciseAction'>"
                + "<field name='EventContinue' event='Cancelled'/></action><transition event='Cancelled' to='Menu'/></state><state name='Menu'/></fsm>");
            // The extra frame lets CancelExerciseAction send EventContinue and reach Menu.
            UnityPlayer.Frame();

            Assert.Equal("Menu", cancel.ActiveStateName);
            // Reads the private backing field of the OnInteropResult event by reflection. Null
            // means cancelling removed every subscriber, so no later interop result reaches the
            // cancelled exercise.
            Assert.Null(typeof(FakeInteropService).GetField("OnInteropResult", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(interop));
            // A log line carries the action's full type name, so the action reports under its own
            // name.
            Assert.Contains(log, line => line.Contains(typeof(TellaDor.PlayMaker.Actions.CancelExerciseAction).ToString()));
        }

        [Fact]
        public void AnAsynchronousCallIsPolledThroughTheInteropServiceUntilItsResultIsDeliveredOnce()
        {
            DiContainer container = BootTests.Boot();
            // Built by hand with the container's configuration and resolver; Inject then fills its
            // remaining members from the booted container.
            var call = new SystemCheckWS(container.Resolve<IConfiguration>(), container.Resolve<ErrorResolver>());
            container.Inject(call);
            var results = new List<WSResult>();

            call.AsynchronousExecution(results.Add);
            // Up to 600 frames with a 1 ms sleep each, stopping as soon as the callback fires, so
            // the call's work can progress between frames.
            for (int frame = 0; frame < 600 && results.Count == 0; frame++)
            {
                UnityPlayer.Frame();
                System.Threading.Thread.Sleep(1);
            }
            // Sixty more frames after the result. Single() then proves the callback was not
            // delivered a second time, and remainingTask being 0 proves the manager has let the
            // task go.
            UnityPlayer.Run(60);

            WSResult result = results.Single();
            // In the booted environment this check answers with return code 2 and a message that
            // starts with "Licence refused".
            Assert.Equal(2, result.GetReturnCode());
            Assert.StartsWith("Licence refused", result.GetResultMessage());
            Assert.Equal(0, WSManager.Instance.remainingTask);
        }

        #endregion

        #region Session context and FSM plumbing

        [Fact]
        public void ContextActionsWriteAndReadTheSessionsVariables()
        {
            DiContainer container = ComposeServices();

            // The value read into an FSM variable is written back under another name; a string
            // the context lacks reads as the configured authentication type.
            PlayMakerFSM fsm = Fsm(container,
                "<fsm name='Context' start='Set'><variables><string name='Read'/><string name='Authentication'/></variables>"
                + "<state name='Set'><action type='TellaDor.PlayMaker.Actions.SetContextStringVariableAction'>"
                + "<field name='variableName' value='Session_Status'/><field name='variableValue' value='FINISHED'/></action>"
                + "<transition event='FINISHED' to='Get'/></state>"
                + "<state name='Get'><action type='TellaDor.PlayMaker.Actions.GetContextStringVariableAction'>"
                + "<field name='variableName' value='Session_Status'/><field name='variableValue' var='Read'/></action>"
                + "<transition event='FINISHED' to='Copy'/></state>"
                + "<state name='Copy'><action type='TellaDor.PlayMaker.Actions.SetContextStringVariableAction'>"
                + "<field name='variableName' value='Last_Status'/><field name='variableValue' var='Read'/></action>"
                + "<transition event='FINISHED' to='Unset'/></state>"
                + "<state name='Unset'><action type='TellaDor.PlayMaker.Actions.GetContextStringVariableAction'>"
                + "<field name='variableName' value='Authentication_Mode'/><field name='variableValue' var='Authentication'/></action>"
                + "<transition event='FINISHED' to='Keep'/></state>"
                + "<state name='Keep'><action type='TellaDor.PlayMaker.Actions.SetContextStringVariableAction'>"
                + "<field name='variableName' value='Authentication_Read'/><field name='variableValue' var='Authentication'/></action>"
                + "<transition event='FINISHED' to='Done'/></state><state name='Done'/></fsm>");

            // The whole chain of five states ran within the frame Fsm runs, each state leaving on
            // FINISHED.
            Assert.Equal("Done", fsm.ActiveStateName);
            var context = container.Resolve<IContextService>();
            Assert.Equal("FINISHED", context.GetVariableValue<string>("Session_Status"));
            Assert.Equal("FINISHED", context.GetVariableValue<string>("Last_Status"));
            // Authentication_Mode was never set, so the Get action fell back to the configured
            // authentication type, BIOMETRY_AND_ID, which the Keep state then copied.
            Assert.Equal("BIOMETRY_AND_ID", context.GetVariableValue<string>("Authentication_Read"));
        }

        [Fact]
        public void AnFsmPublishesItsMessageOnTheEventHubToItsSubscribers()
        {
            DiContainer container = ComposeServices();
            // The event hub is not among the composed services, so it is bound here.
            container.Bind<TellaDor.ZMS.IEventHUB>().To<TellaDor.ZMS.EventHUB>().AsSingle();
            var received = new List<ScriptableObject>();
            Action<ScriptableObject> handler = received.Add;
            container.Resolve<TellaDor.ZMS.IEventHUB>().Subscribe(handler);

            PlayMakerFSM fsm = Fsm(container,
                "<fsm name='Hub' start='Idle'><variables><object name='Message'/></variables>"
                + "<state name='Idle'><transition event='Publish' to='Publish'/></state>"
                + "<state name='Publish'><action type='TellaDor.PlayMaker.Actions.EventHUBAction'>"
                + "<field name='message' var='Message'/></action></state></fsm>");
            PopUpData message = ScriptableObject.CreateInstance<PopUpData>();
            // The message is put into the FSM's object variable before Publish, so EventHUBAction
            // sends this very instance; Assert.Same checks that identity.
            fsm.FsmVariables.GetFsmObject("Message").Value = message;
            Send(fsm, "Publish");

            Assert.Same(message, received.Single());
            // Keeps the handler reachable until the assertion has run, whatever kind of reference
            // the hub keeps to it.
            GC.KeepAlive(handler);
        }

        [Fact]
        public void TheSessionBatchRunsInTheApplicationFolderAndTheRestartStartsTheSimulatorAgainThenQuits()
        {
            DiContainer container = ComposeServices();
            // Lays out an application folder: Data/Managed for the session batch, and the
            // product's executable in the folder above Data.
            Directory.CreateDirectory(Path.Combine(tempDir, "Data", "Managed"));
            // Backslashes are turned into forward slashes, the form Unity uses for dataPath. The
            // application folder is the parent of this Data folder.
            Application.dataPath = tempDir.Replace('\\', '/') + "/Data";
            // Each executable is a shell script that writes its working directory to a file, which
            // shows where it was started.
            Script(Path.Combine(tempDir, "Data", "Managed", "SMKsessionBatch.exe"), "pwd > session-batch.txt");
            Script(Path.Combine(tempDir, Application.productName + ".exe"), "pwd > restarted.txt");

            PlayMakerFSM fsm = Fsm(container,
                "<fsm name='Restart' start='Batch'>"
                + "<state name='Batch'><action type='TellaDor.PlayMaker.Actions.SessionBatchAction'/>"
                + "<transition event='FINISHED' to='Restart'/></state>"
                + "<state name='Restart'><action type='TellaDor.PlayMaker.Actions.RestartSimAction'/></state></fsm>");
            // Sixty frames let the batch action finish, FINISHED move the FSM to Restart, and the
            // restart action launch the program and request quit.
            UnityPlayer.Run(60);

            Assert.True(UnityPlayer.QuitRequested);
            // Both programs must run with the application folder, the parent of Data, as their
            // working directory.
            Assert.Equal(Path.GetFullPath(tempDir), WaitForLine(Path.Combine(tempDir, "session-batch.txt")));
            Assert.Equal(Path.GetFullPath(tempDir), WaitForLine(Path.Combine(tempDir, "restarted.txt")));
        }

        private static void Script(string path, string command)
        {
            // A shebang script marked executable with SetUnixFileMode can be started as a process.
            // SetUnixFileMode is not supported on Windows.
            File.WriteAllText(path, "#!/bin/sh\n" + command + "\n");
            File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        }

        private static string WaitForLine(string path)
        {
            // Waits at most 100 × 50 ms = 5 s for the file to exist and be non-empty, since the
            // started processes write it on their own schedule. If it is still missing after that,
            // ReadAllText throws.
            for (int i = 0; i < 100 && (!File.Exists(path) || new FileInfo(path).Length == 0); i++)
            {
                System.Threading.Thread.Sleep(50);
            }
            return File.ReadAllText(path).Trim();
        }

        #endregion
    }
}
