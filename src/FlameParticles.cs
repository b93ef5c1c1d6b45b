/*
 * Runs an endless flame cycle: Update starts DoFlames only while no cycle is running, and each
 * cycle lights either the left and right pair or the above and below pair, invokes soundOn, waits
 * timeToAlternate, stops all four systems, invokes soundOff, then waits idleTime. The toggle field
 * alternates the lit pair from one cycle to the next.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class FlameParticles : MonoBehaviour
{
    [Header("VFX Game Objects")]
    [SerializeField] ParticleSystem flamesRight;
    [SerializeField] ParticleSystem flamesLeft;
    [SerializeField] ParticleSystem flamesAbove;
    [SerializeField] ParticleSystem flamesBelow;

    public float particleDamage = 1;
    [Header("Damaging")]
    public bool damagesEnemies;
    bool toggle;
    bool inProgress;
    [Header("Timers")]
    [SerializeField] float timeToAlternate = 3;
    [SerializeField] float idleTime = 2;

    [Header("SFX")]
    [SerializeField] UnityEvent soundOn;
    [SerializeField] UnityEvent soundOff;

    // Start is called before the first frame update
    void Start()
    {
        toggle = false;
        inProgress = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!inProgress)
        {
            StartCoroutine(DoFlames());
        }
    }

    IEnumerator DoFlames()
    {
        // Set before the first yield, so an Update that runs while this cycle waits doesn't start
        // a second coroutine.
        inProgress = true;

        if (!toggle)
        {
            HorizontalFlamesOn();
        }
        else
        {
            VerticalFlamesOn();
        }

        soundOn.Invoke();

        // Flipped after the choice, so cycles go horizontal, vertical, horizontal and so on; with
        // the defaults each cycle lasts 3 + 2 = 5 seconds.
        toggle = !toggle;

        yield return new WaitForSeconds(timeToAlternate);

        TurnOffAllFlames();
        soundOff.Invoke();

        yield return new WaitForSeconds(idleTime);

        inProgress = false;
    }
    void TurnOffAllFlames()
    {
        flamesRight.Stop();
        flamesLeft.Stop();
        flamesAbove.Stop();
        flamesBelow.Stop();
    }

    void VerticalFlamesOn()
    {
        flamesRight.Stop();
        flamesLeft.Stop();
        flamesAbove.Play();
        flamesBelow.Play();
    }

    void HorizontalFlamesOn()
    {
        flamesRight.Play();
        flamesLeft.Play();
        flamesAbove.Stop();
        flamesBelow.Stop();
    }
}
