using UnityEngine;
using Xunit;

// The scene is static: no two tests may run at once
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the example's scene and runs its frames
static class Play
{
    public const float Frame = 1 / 64f;

    // A fresh example scene after its first frame, in which level 1 is built; setUp changes the scene before that frame
    public static ExampleScene Start(System.Action<ExampleScene> setUp = null)
    {
        EngineLoop.Clear();
        Random.InitState(1);
        ExampleScene scene = ExampleScene.Build();
        setUp?.Invoke(scene);
        EngineLoop.Step(Frame);
        return scene;
    }

    public static void Run(int frames, float deltaTime = Frame)
    {
        for (int i = 0; i < frames; i++)
            EngineLoop.Step(deltaTime);
    }
}
