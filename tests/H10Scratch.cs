using UnityEngine;
using Xunit;
using Zentabex;
public class H10Scratch
{
    [Fact]
    public void Magic()
    {
        Host host = TestGame.Boot();
        TestGame.StartRun(host);
        Player p = Resources.Load<GameObject>("character/zentabex").GetComponent<Player>();
        GameObject fx = Object.Instantiate(p.yellowMagicEffect, Vector3.zero, Quaternion.identity);
        host.Run("wait 0.5");
        Assert.True(fx != null);
        System.Console.WriteLine("ROT " + fx.transform.rotation.eulerAngles + " emit " + fx.GetComponent<ParticleSystem>().enableEmission);
        host.Run("wait 2");
        Assert.True(fx == null);
        GameObject tomb = Object.Instantiate(Object.FindObjectOfType<PlayManager>().tombStones[0]).gameObject;
        host.Run("wait 1");
        System.Console.WriteLine("TOMB " + tomb.GetComponent<Animator>().HasTriggered("drop"));
        Assert.Empty(EngineHost.Errors);
    }
}
