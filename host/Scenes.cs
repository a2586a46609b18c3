// The scenes of the build, registered under their names and build indexes; each is built in code when loaded.
using UnityEngine;
using UnityEngine.SceneManagement;

static partial class Scenes
{
    public const string Boot = "Boot", Menu = "Menu", Round = "GameManager";
    public const string Kitchen = "Level_Kitchen", Garden = "Level_Garden", Targets = "Level_Targets", Belt = "Level_Belt",
        LeftRight = "Level_LeftRight", Endless = "Level_Endless";

    /// <summary>Project settings (layers, sorting layers, collisions), the assets, then every scene.</summary>
    public static void RegisterAll()
    {
        LayerMask.SetLayerNames(Content.Layers);
        SortingLayer.SetLayerNames("Default", "GrayColor", "ColorFull");
        // The blade's body only meets targets and coins; small belt pieces fall through the table; the reach box meets nothing.
        foreach (string other in new[] { "sliceable", "table", "cutIgnoreCollision", "bounds", "Default" })
            Physics2D.IgnoreLayerCollision(Content.Layer("blade"), Content.Layer(other));
        Physics2D.IgnoreLayerCollision(Content.Layer("cutIgnoreCollision"), Content.Layer("table"));
        for (int i = 0; i < 32; i++)
            Physics2D.IgnoreLayerCollision(Content.Layer("bounds"), i);
        Content.Build();

        SceneManager.Register(Boot, 0, BuildBoot);
        SceneManager.Register(Menu, 1, BuildMenu);
        SceneManager.Register(Round, 2, BuildRound);
        SceneManager.Register(Kitchen, 3, () => BuildLevel(Kitchen));
        SceneManager.Register(Garden, 4, () => BuildLevel(Garden));
        SceneManager.Register(Targets, 5, BuildTargets);
        SceneManager.Register(Belt, 6, BuildBelt);
        SceneManager.Register(LeftRight, 7, BuildLeftRight);
        SceneManager.Register(Endless, 8, BuildEndless);
    }

    /// <summary>Build index 0: checks the version and loads the menu; it outlives the load and removes itself a second later.</summary>
    static void BuildBoot()
    {
        GameObject go = B.Go("CheckVersion");
        B.Add<DontDestroy>(go);
        B.Add<CheckVersion>(go);
    }
}
