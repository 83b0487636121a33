/*
 * Builds a two-level QoS tree by hand and checks how QosConfiguration lists its objects. The root
 * policy instance holds a class instance, and a second policy instance is attached under that
 * class with a class of its own.
 */
using System.Linq;
using ValteMex.Orion.NetFlow.CBQoS.Parser;
using Xunit;

namespace ValteMex.Tests.OrionNetFlow.Cbqos
{
    public class CbqosParserTests
    {
        [Fact]
        public void QosConfiguration_ListsNestedPoliciesAndTheirClassMaps()
        {
            var parentPolicy = new PolicyMapInfo(10, "parent", null);
            var childPolicy = new PolicyMapInfo(11, "child", null);
            var shape = new ClassMapInfo(20, "shape", null, 0);
            var voice = new ClassMapInfo(21, "voice", null, 0);

            var root = new PolicyRoot(7, 3, QosTrafficDirection.Output);
            var rootPolicy = new PolicyMapInstanceInfo(root, 1, parentPolicy);
            var shapeInstance = new ClassMapInstanceInfo(root, 2, shape);
            rootPolicy.AddClassMapInstance(shapeInstance);
            root.AttachPolicyMapInstance(rootPolicy);
            var nestedPolicy = new PolicyMapInstanceInfo(root, 3, childPolicy);
            var voiceInstance = new ClassMapInstanceInfo(root, 4, voice);
            nestedPolicy.AddClassMapInstance(voiceInstance);
            shapeInstance.AttachPolicyMapInstance(nestedPolicy);

            var configuration = new QosConfiguration(new[] { shape, voice }, new[] { parentPolicy, childPolicy }, new[] { root });

            // The expected indexes follow the nesting: root policy 1, its class 2, the policy
            // attached under class 2, then that policy's class 4.
            Assert.Equal(new uint[] { 1, 2, 3, 4 }, configuration.QosObjects.Select(o => o.ObjectsIndex).ToArray());
        }
    }
}
