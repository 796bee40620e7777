/*
 * Checks how ErrorResolver turns a group and code into an ErrorDescriptor, and how a raised error
 * travels through the booted container. An error raised through IErrorHandler moves the simulator
 * FSM to its Error state, shows a popup and adds exactly one remote log entry. Each test sets
 * Application.dataPath to the folder BootScene.FindDataPath returns before creating a resolver, so
 * descriptions come from that data folder.
 */
using System.Linq;
using SMKCOM;
using TellaDor.Exceptions;
using TellaDor.HUD;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// Errors: descriptions read from data/configuration/errors/error_codes.xml, and an error raised
    /// through the start's error handler shown by the simulator FSM and sent to the remote log.
    /// </summary>
    [Collection("Unity")]
    public class ErrorTests
    {
        [Fact]
        public void AnErrorCodeResolvesToItsDescriptionAndAnUnknownOneToTheNotFoundDescription()
        {
            Application.dataPath = BootScene.FindDataPath();
            var resolver = new ErrorResolver();

            ErrorDescriptor known = resolver.GetErrorDescriptor(ErrorCodes.GROUP_ORCHESTRATOR, ErrorCodes.CODE_ORCHESTRATOR_SERVICE_MAP_NOTFOUND, "Service [X] is not set in the map");
            // GROUP_TEST with CODE_TEST_FAILED has no description, so the resolver falls back to
            // the not-found message. It still keeps the caller's text as TechMessage.
            ErrorDescriptor unknown = resolver.GetErrorDescriptor(ErrorCodes.GROUP_TEST, ErrorCodes.CODE_TEST_FAILED, "details");

            Assert.Equal("A service of the start is missing", known.ErrorMessage);
            Assert.True(known.MustInterrupExecution);
            Assert.Equal("Error description not found in errors file", unknown.ErrorMessage);
            Assert.Equal("details", unknown.TechMessage);
        }

        [Fact]
        public void APlaceholderDescriptionTakesTheMessageOfEachCaller()
        {
            Application.dataPath = BootScene.FindDataPath();
            var resolver = new ErrorResolver();

            // Group WebService code 2 has a placeholder description. Two calls with different
            // texts must each get their own text back, so no caller's message may stick to a
            // shared descriptor.
            string first = resolver.GetErrorDescriptor((int)GroupErrorCode.WebService, 2, "first refusal").ErrorMessage;
            string second = resolver.GetErrorDescriptor((int)GroupErrorCode.WebService, 2, "second refusal").ErrorMessage;

            Assert.Equal("first refusal", first);
            Assert.Equal("second refusal", second);
        }

        [Fact]
        public void ARaisedErrorGoesToTheSimulatorFsmAsGOnErrorAndToTheRemoteLog()
        {
            DiContainer container = BootTests.Boot();
            // Clicking the first button of the boot popup brings the simulator FSM to End, the
            // state the raised error must leave for Error.
            BootTests.ShownPopup(container).buttons[0].ProcessOnClick();
            PlayMakerFSM simulator = BootScene.SimulatorFsm;
            Assert.Equal("End", simulator.ActiveStateName);
            // The count before raising, so that Skip(sent).Single() below proves exactly one new
            // remote entry.
            int sent = LOG.Sent.Count;

            container.Resolve<IErrorHandler>().RaiseError(ErrorCodes.GROUP_ORCHESTRATOR, ErrorCodes.CODE_ORCHESTRATOR_SERVICE_MAP_NOTFOUND, "Service [X] is not set in the map");

            Assert.Equal("Error", simulator.ActiveStateName);
            PopupPanel popup = BootTests.ShownPopup(container);
            Assert.Equal("Error", popup.title.text);
            // The popup text joins the bracketed error code, the description and a further
            // explanation with " \n ". The remote entry must carry this exact text, tagged with
            // the group's name.
            Assert.Equal("Código de error [30.5] \n A service of the start is missing \n A service in the global initialisation order has no bound service.", popup.message.text);
            LOG.Entry entry = LOG.Sent.Skip(sent).Single();
            Assert.Equal(popup.message.text, entry.Message);
            Assert.Equal("ORCHESTRATOR", entry.Tag);
        }
    }
}
