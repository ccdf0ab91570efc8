/*
 * Two seconds after Start, shows the TextSteps strings in CountText one after another, each for
 * StepDur seconds, and wraps back to the first after the last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Brasaza;

public class IdleTextAnimation : MonoBehaviour
{

    public string[] TextSteps;
    public float StepDur = 0.4f;
    public Text CountText;

    Timer StepTimer;
    int StepIndex;

    private void Start()
    {
        CountText.text = string.Empty;
        StartCoroutine(StartIntro());
    }

    IEnumerator StartIntro()
    {
        yield return new WaitForSeconds(2);
        StepTimer = new Timer(StepDur, true);
        NextStep();
    }

    private void Update()
    {
        if (StepTimer == null)
            return;

        // With a single string StepIndex is already 1 after the intro, so Update stops here and
        // that string stays shown; an empty array throws in NextStep.
        if (StepIndex >= TextSteps.Length)
            return;

        // Step Timer
        if (StepTimer.Update(Time.deltaTime) == 0)
        {
            StepTimer.Set(StepDur);
            StepTimer.Start();
            NextStep();
            if (StepIndex == TextSteps.Length)
                StepIndex = 0;
        }
    }

    void NextStep()
    {
        CountText.text = TextSteps[StepIndex++];
    }
}
