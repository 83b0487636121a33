/*
 * Tests the database-maintenance wizard with no database and no real forms. The options scene is
 * created uninitialized around a MaintenanceOptionsControl whose properties are set by reflection.
 * MaintenanceHelper reports through Recorder proxies, and ScenesController gets its scene list and
 * its events written into private fields. Expected messages come from the NTADBMCODE_MM0_
 * resources through S, so the assertions follow whatever those strings are.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Threading;
using NetflowDatabaseMaintenance;
using NetflowDatabaseMaintenance.Scenes;
using ValteMex.Netflow.Strings;
using Xunit;

namespace ValteMex.Tests.DatabaseMaintenanceWizard
{
    /// <summary>
    /// Runs under xvfb-run (the scenes build WinForms controls). The options scene asks SQL Server for the
    /// expired-item count in its constructor, so it is built here without that call; there is no SQL Server, so
    /// every operation that reaches the database fails at connect.
    /// </summary>
    public class WizardTests
    {
        /// <summary>
        /// Every private field the tests write or read is an instance field.
        /// </summary>
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// Each case fixes the order: clean-up, then shrink, then re-index wrapped in StopService
        /// and StartService. The re-index level sets IndexDefrag's argument: Intermediate 10, Quick
        /// 30, Full 0. Clean-up carries the 20 minutes set in OptionsScene.
        /// </summary>
        [Theory]
        [InlineData(true, ShrinkLevel.Full, ReIndexLevel.Intermediate, "FlowsCleanUp(20) ShrinkDatabase(Full) StopService() IndexDefrag(10) StartService()")]
        [InlineData(false, ShrinkLevel.Quick, ReIndexLevel.Disabled, "ShrinkDatabase(Quick)")]
        [InlineData(false, ShrinkLevel.Disabled, ReIndexLevel.Quick, "StopService() IndexDefrag(30) StartService()")]
        [InlineData(false, ShrinkLevel.Disabled, ReIndexLevel.Full, "StopService() IndexDefrag(0) StartService()")]
        public void OptionsScene_ListsTheChosenOperationsInOrder(bool cleanUp, ShrinkLevel shrink, ReIndexLevel reIndex, string expected)
        {
            var scene = OptionsScene(cleanUp, shrink, reIndex);

            Assert.True(scene.Verify());
            Assert.Equal(expected, Describe(scene.GetOperationsList()));
        }

        [Fact]
        public void PerformMaintenance_CallsEachOperationByItsKey_AndReportsEach()
        {
            var operations = OptionsScene(true, ShrinkLevel.Quick, ReIndexLevel.Quick).GetOperationsList();
            // An unknown key with null arguments adds no output of its own. It still counts toward
            // the tick: six entries give 100/6 = 16.
            operations.Add("NoSuchOperation", null);
            var output = new Recorder();

            Run(operations, output, false);

            // tick 100/6; the database operations fail at connect (MM0_38), the service ones return and report
            // success (MM0_36), IndexDefrag got its argument and reported MM0_46.
            Assert.Equal(new[]
            {
                "Init " + S(35), "DisableButtons",
                "Append " + S(44), "Update 16 " + S(38),
                "Append " + S(42), "Update 16 " + S(38),
                "Append " + S(40), "Update 16 The operation completed successfully.",
                "Append " + S(45), "Update 0 " + S(46), "Update 16 " + S(38),
                "Append " + S(41), "Update 16 The operation completed successfully.",
                "EnableButtons", "Append " + S(39)
            }, output.Calls);
        }

        [Fact]
        public void PerformMaintenance_AfterAStopRequest_SkipsEveryOperation_AndAcknowledges()
        {
            var output = new Recorder();
            // The stop event is already set, so no operation runs. The helper reports 100 with
            // MM0_37 and sets the stopped event, which the test checks without waiting.
            var stopped = Run(new Dictionary<string, object[]> { { "ShrinkDatabase", new object[] { ShrinkLevel.Full } } }, output, true);

            Assert.True(stopped.WaitOne(0));
            Assert.Contains("Update 100 " + S(37), output.Calls);
            // With no operations the tick is 100/0, which the test expects to throw
            // DivideByZeroException.
            Assert.Throws<DivideByZeroException>(() => Run(new Dictionary<string, object[]>(), new Recorder(), false));
        }

        [Fact]
        public void ScenesController_WalksTheFourScenes_StartsTheOperations_AndThrowsOverflowAtEitherEnd()
        {
            // The constructor is skipped, and the scene list and both events are written in by
            // hand.
            var controller = (ScenesController)FormatterServices.GetUninitializedObject(typeof(ScenesController));
            typeof(ScenesController).GetField("_scenes", Private).SetValue(controller, new List<IMaintenanceScene>
            {
                new StartupScene(), OptionsScene(true, ShrinkLevel.Disabled, ReIndexLevel.Disabled), new MaintenanceProgressScene(), new FinalScene()
            });
            typeof(ScenesController).GetField("_eventStopThread", Private).SetValue(controller, new ManualResetEvent(false));
            typeof(ScenesController).GetField("_eventThreadStopped", Private).SetValue(controller, new ManualResetEvent(false));
            var buttons = new Recorder();

            // Going back from the first scene, or forward past the last one below, throws
            // OverflowException.
            Assert.Throws<OverflowException>(() => controller.GetPreviousScene());
            Assert.Equal(MaintenanceSceneType.MaintenanceConfiguration, controller.GetNextScene().Type);
            // On the options scene nothing starts, so DoingSomething stays false.
            controller.PerformOperationsIfNeeded(buttons.As<IButtonsInterface>(), null);
            Assert.False(controller.DoingSomething);
            var progress = controller.GetNextScene();
            // On the progress scene the operations run on the _worker thread. The test joins that
            // thread before it reads any output.
            controller.PerformOperationsIfNeeded(buttons.As<IButtonsInterface>(), null);
            Assert.True(((Thread)typeof(ScenesController).GetField("_worker", Private).GetValue(controller)).Join(TimeSpan.FromMinutes(2)));

            Assert.Equal(new[] { "DisableButtons", "EnableButtons" }, buttons.Calls);
            // The progress scene's text box text: its _body field, then that body's
            // _progressTextBox, then the Text property.
            var log = (string)Field(Field(Field(progress, "_body"), "_progressTextBox"), "Text");
            Assert.Contains(S(44), log);
            Assert.Contains(S(38), log);
            Assert.EndsWith(S(39), log);
            Assert.Equal(MaintenanceSceneType.MaintenanceFinalScene, controller.GetNextScene().Type);
            Assert.Throws<OverflowException>(() => controller.GetNextScene());
            Assert.Same(progress, controller.GetPreviousScene());
        }

        /// <summary>
        /// The scene is never constructed, so it makes no expired-item query. Its _body is a real
        /// control that holds the chosen options.
        /// </summary>
        private static MaintenanceOptionsScene OptionsScene(bool cleanUp, ShrinkLevel shrink, ReIndexLevel reIndex)
        {
            var body = Activator.CreateInstance(typeof(MaintenanceOptionsControl));
            var values = new Dictionary<string, object> { { "FlowsCleanUpSelected", cleanUp }, { "ExpiredIpsMinutesBeforeBailout", 20 }, { "ShrinkDatabaseSelected", shrink }, { "ReIndexSelected", reIndex } };
            foreach (var value in values)
                typeof(MaintenanceOptionsControl).GetProperty(value.Key).SetValue(body, value.Value);
            var scene = (MaintenanceOptionsScene)FormatterServices.GetUninitializedObject(typeof(MaintenanceOptionsScene));
            typeof(MaintenanceOptionsScene).GetField("_body", Private).SetValue(scene, body);
            return scene;
        }

        /// <summary>
        /// Passing stop as true sets the stop event before PerformMaintenance runs. The returned
        /// event shows whether the helper reported that it stopped.
        /// </summary>
        private static ManualResetEvent Run(IDictionary<string, object[]> operations, Recorder output, bool stop)
        {
            var stopped = new ManualResetEvent(false);
            new MaintenanceHelper(output.As<IOutputProgressInterface>(), operations, output.As<IButtonsInterface>(), null, new ManualResetEvent(stop), stopped).PerformMaintenance();
            return stopped;
        }

        /// <summary>
        /// Formats each entry as key(args), with arguments joined by commas; null arguments give
        /// empty parentheses, as in StopService().
        /// </summary>
        private static string Describe(IDictionary<string, object[]> operations)
        {
            return string.Join(" ", operations.Select(o => o.Key + "(" + string.Join(",", o.Value ?? new object[0]) + ")"));
        }

        /// <summary>
        /// Fails the test if the resource is missing, so a null never stands in for an expected
        /// message.
        /// </summary>
        private static string S(int number)
        {
            var text = GUI_NetflowDatabaseMaintenance.ResourceManager.GetString("NTADBMCODE_MM0_" + number);
            Assert.NotNull(text);
            return text;
        }

        /// <summary>
        /// Tries a private instance field first, then a property of the same name, such as a text
        /// box's Text.
        /// </summary>
        private static object Field(object target, string name)
        {
            var field = target.GetType().GetField(name, Private);
            return field != null ? field.GetValue(target) : target.GetType().GetProperty(name).GetValue(target);
        }

        /// <summary>
        /// Records the calls made through the wizard's interfaces (a proxy, as the test project has no WinForms reference).
        /// </summary>
        private sealed class Recorder
        {
            public readonly List<string> Calls = new List<string>();

            /// <summary>
            /// Every proxy from one Recorder adds to the same Calls list, so calls made through
            /// different interfaces keep their relative order.
            /// </summary>
            public T As<T>()
            {
                return (T)new Proxy(typeof(T), Calls).GetTransparentProxy();
            }

            private sealed class Proxy : RealProxy
            {
                private readonly List<string> _calls;

                public Proxy(Type type, List<string> calls) : base(type)
                {
                    _calls = calls;
                }

                /// <summary>
                /// Records the shortened method name followed by each argument, all joined by
                /// spaces, e.g. "Update 16 " plus the message. It returns a null result. The lock
                /// matters because the worker thread records while the test thread may also call
                /// in.
                /// </summary>
                public override IMessage Invoke(IMessage message)
                {
                    var call = (IMethodCallMessage)message;
                    var name = call.MethodName.Replace("InitializeProgress", "Init").Replace("AppendProgress", "Append").Replace("UpdateProgress", "Update");
                    lock (_calls)
                        _calls.Add(string.Join(" ", new object[] { name }.Concat(call.Args)));
                    return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
                }
            }
        }
    }
}
