using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BootTests
    {
        [Fact]
        public void HostBootsTheFirstSceneAndTheGameCountsAsStarted()
        {
            GameHost.Boot();
            GameHost.Lines("wait 1");
            Assert.True(StartFlag.isStart);
            Assert.NotNull(Object.FindObjectOfType<StartFlag>());
        }
    }
}
