using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class TrapTests
{
    static GameObject PlaceTrap(ExampleScene scene) => Object.Instantiate(scene.trapWallPrefab, new Vector3(-20.5f, -20.5f, 0), Quaternion.identity);

    [Fact]
    public void TrapAlternatesHorizontalAndVerticalFlamesWithIdleTimeBetween()
    {
        ExampleScene scene = Play.Start();
        GameObject trap = PlaceTrap(scene);
        FlameParticles flames = trap.GetComponent<FlameParticles>();
        int soundsOn = 0, soundsOff = 0;
        ((UnityEvent)ExampleScene.Get(flames, "soundOn")).AddListener(() => soundsOn++);
        ((UnityEvent)ExampleScene.Get(flames, "soundOff")).AddListener(() => soundsOff++);
        string Playing()
        {
            string playing = "";
            for (int i = 0; i < 4; i++)
                playing += trap.transform.GetChild(i).GetComponent<ParticleSystem>().isPlaying ? "RLAB"[i] : "";
            return playing;
        }
        // Frames of a quarter second: flames for 3 s (12 frames), none for 2 s (8 frames), then the others
        void Expect(int frames, string playing, int on, int off)
        {
            Play.Run(frames, 0.25f);
            Assert.Equal((playing, on, off), (Playing(), soundsOn, soundsOff));
        }

        Expect(1, "RL", 1, 0);
        Expect(11, "RL", 1, 0);
        Expect(1, "", 1, 1);
        Expect(8, "", 1, 1);
        Expect(1, "AB", 2, 1);
        Expect(11, "AB", 2, 1);
        Expect(1, "", 2, 2);
        Expect(9, "RL", 3, 2);
    }

    [Fact]
    public void PlayingFlamesDamageWhatTheyReachUntilItIsDestroyed()
    {
        ExampleScene scene = Play.Start();
        GameObject trap = PlaceTrap(scene);
        float damage = trap.GetComponent<FlameParticles>().particleDamage;
        EntityHealth burnt = Object.Instantiate(scene.smallEnemyPrefab, trap.transform.position + new Vector3(1, 0, 0), Quaternion.identity).GetComponent<EntityHealth>();
        EntityHealth spared = Object.Instantiate(scene.smallEnemyPrefab, trap.transform.position + new Vector3(0, 1, 0), Quaternion.identity).GetComponent<EntityHealth>();
        float health = spared.health;

        Play.Run(5);
        Assert.Equal(health - 5 * damage, burnt.health);
        Assert.Equal(health, spared.health);

        Play.Run((int)(health / damage));
        Assert.True(burnt == null);
        Assert.Equal(health, spared.health);
    }
}
