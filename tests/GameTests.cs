/*
 * Drives the game scene through Play's Start and Run, then checks positions, ship counts, labels,
 * PlayerPrefs and UI state. Each test starts fresh, either with "Game" directly or with "Menu" and
 * its play button. Tests often move the leader or spawn prefabs by hand, then let frames pass
 * before checking. FlyInto is public and static because MenuTests reuses it to cause a fatal hit.
 * The lookups below are read anew on each access, so they follow the current scene's objects.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class GameTests : Play
{
    static SpaceshipMain Fleet => Find<SpaceshipMain>();

    /// <summary>
    /// The first entry of childSpaceships. Reading it again after ships are lost gives whichever
    /// ship is now first.
    /// </summary>
    static Transform Leader => Fleet.childSpaceships[0].transform;

    /// <summary>
    /// The fleet size label is the TextMeshPro on the leader's first child.
    /// </summary>
    static string FleetLabel => Leader.GetChild(0).GetComponent<TextMeshPro>().text;

    static GameObject Spawn(GameObject prefab, float x, float y) => Object.Instantiate(prefab, new Vector2(x, y), Quaternion.identity);

    // Puts the leader just below the next planet ahead, with this health, and clears the parts.
    public static Planet FlyInto(int health)
    {
        // Takes the lowest planet above the leader whose collider is still on; a planet that was
        // already hit has it off. First throws if no such planet exists.
        Planet planet = FindAll<Planet>().Where(p => p.GetComponent<BoxCollider2D>().enabled && p.transform.position.y > Leader.position.y)
            .OrderBy(p => p.transform.position.y).First();
        planet.health = health;
        planet.RefreshHealth();
        // 0.8 units below and on the same x, so the next frames carry the leader into the planet.
        Leader.position = new Vector2(planet.transform.position.x, planet.transform.position.y - 0.8f);
        // Parts are hidden so that a collected part cannot change the ship count while the hit is
        // checked.
        foreach (ExtraPart part in FindAll<ExtraPart>())
        {
            part.gameObject.SetActive(false);
        }
        return planet;
    }

    void StartFromMenu()
    {
        Start("Menu");
        // Entering through the menu matters because a first launch gives one of each power-up;
        // Start("Game") alone leaves none.
        Run("Menu.PlayBtn");
    }

    [Fact]
    public void GameStartsWithOneShipAndTheCameraAndBackgroundFollow()
    {
        StartFromMenu();
        Assert.Equal("1", FleetLabel);
        Assert.Equal(new[] { "1", "1", "1" }, Fleet.extrasText.Select(t => t.text));
        Assert.True(Fleet.gameUI.activeSelf);
        Assert.False(Fleet.gameoverUI.activeSelf);
        Transform camera = Camera.main.transform;
        float gap = camera.position.y - Leader.position.y, y = Leader.position.y;
        Run("frames 30");
        Assert.True(Leader.position.y > y);
        // The camera keeps the same vertical gap to the leader, to 3 decimals.
        Assert.Equal(gap, camera.position.y - Leader.position.y, 3);
        Assert.NotEqual(0, Find<ScrollBackground>().GetComponent<MeshRenderer>().sharedMaterial.GetTextureOffset("_MainTex").y);
    }

    [Fact]
    public void DragSteersTheLeaderWithinTheScreenAndFollowersTrail()
    {
        Start("Game");
        // A drag from the screen centre moves 100 pixels to the right.
        Run("mouse down 540 960", "mouse move 640 960", "frames 5", "mouse up");
        Assert.True(Leader.position.x > 0);
        Run("mouse down 540 960", "mouse move 1080 960", "mouse up", "frames 30");
        // With orthographicSize 5 on 1080x1920, half the screen width is 5 * 1080 / 1920 = 2.8125
        // units. A drag to the right edge should stop the leader at 2.3125, half a unit inside.
        Assert.Equal(5 * 1080 / 1920f - 0.5f, Leader.position.x, 3);
        Fleet.SpawnSpaceship(2);
        Run("frames 30");
        float[] ys = Fleet.childSpaceships.Select(s => s.transform.position.y).ToArray();
        // Followers trail below the leader in list order.
        Assert.True(ys[0] > ys[1] && ys[1] > ys[2]);
        Assert.Equal(Leader.position.x, Fleet.childSpaceships[1].transform.position.x, 1);
    }

    [Fact]
    public void PlanetsAndPartsSpawnAheadAndGoBehind()
    {
        Start("Game");
        Planet first = FindAll<Planet>().OrderBy(p => p.transform.position.y).First();
        Fleet.SpawnSpaceship(15);
        // Jumping 20 units ahead leaves the first planet far behind the camera, so it is expected
        // to be gone within 20 frames.
        Leader.position = new Vector2(0, Leader.position.y + 20);
        Run("frames 20");
        Assert.True(first == null);
        Assert.Contains(FindAll<Planet>(), p => p.transform.position.y > Leader.position.y);
        Assert.NotEmpty(FindAll<ExtraPart>());
        // Planets and parts look at the camera in Update, before it moves in LateUpdate.
        float bottom = Camera.main.transform.position.y - 10 - 3 * Time.deltaTime;
        Assert.All(FindAll<Planet>(), p => Assert.True(p.transform.position.y >= bottom));
        Assert.All(FindAll<ExtraPart>(), p => Assert.True(p.transform.position.y >= bottom));
        Planet planet = FindAll<Planet>().First();
        // A part placed on a planet should be removed on the next frame.
        GameObject part = Spawn(Find<SpawnPlanets>().extraPartPrefab, planet.transform.position.x, planet.transform.position.y);
        Run("frames 1");
        Assert.True(part == null);
    }

    [Fact]
    public void RowOfFiveFillsTheLanesWithOneWeakPlanet()
    {
        Start("Game");
        Fleet.SpawnSpaceship(4);
        // Moving yPosBlock to 6 above the leader makes the next row appear within one frame.
        Find<SpawnPlanets>().yPosBlock = Leader.position.y + 6;
        Run("frames 1");
        // Single throws unless exactly one row of five exists.
        Planet[] row = FindAll<Planet>().GroupBy(p => p.transform.position.y).Single(g => g.Count() == 5).ToArray();
        Assert.Equal(5, row.Select(p => p.transform.position.x).Distinct().Count());
        // At least one planet in the row has health 1 to 4, below the five-ship fleet.
        Assert.Contains(row, p => p.health >= 1 && p.health < 5);
    }

    [Fact]
    public void FirstPlanetsOfAOneShipFleetHaveHealth()
    {
        Start("Game");
        Assert.All(FindAll<Planet>(), p => Assert.True(p.health >= 1));
    }

    [Fact]
    public void CollectedPartGrowsTheFleetAndTheScore()
    {
        Start("Game");
        ExtraPart part = Spawn(Find<SpawnPlanets>().extraPartPrefab, Leader.position.x, Leader.position.y + 1).GetComponent<ExtraPart>();
        // A frame passes before part.extra is read.
        Run("frames 1");
        int extra = part.extra;
        Run("frames 20");
        Assert.True(part == null);
        Assert.Equal(1 + extra, Fleet.childSpaceships.Count);
        Assert.Equal((1 + extra).ToString(), FleetLabel);
        Assert.Equal(extra.ToString(), Fleet.scoreText.text);
        // After cleared prefs, both money and the high score equal the one part's value.
        Assert.Equal(new[] { extra, extra }, new[] { "money", "hScore" }.Select(PlayerPrefs.GetInt));
    }

    [Fact]
    public void CollectedPowerUpAddsToItsCount()
    {
        Start("Game");
        // The special's name picks the power-up. extrasText[2] is the shield count, as [0] is
        // magnet and [1] explode in the tests below.
        Spawn(Find<SpawnPlanets>().specialPrefab, Leader.position.x, Leader.position.y + 1).name = "shield";
        Run("frames 20");
        Assert.Equal(1, PlayerPrefs.GetInt("shield"));
        Assert.Equal("1", Fleet.extrasText[2].text);
    }

    [Fact]
    public void PlanetHitCostsAShipAPointUntilItExplodes()
    {
        Start("Game");
        Fleet.SpawnSpaceship(4);
        Run("frames 2");
        // Five ships against health 3: each point costs a ship, 5 - 3 = 2 ships left.
        Planet planet = FlyInto(3);
        Run("frames 25");
        Assert.Equal(2, Fleet.childSpaceships.Count);
        Assert.Equal("2", FleetLabel);
        // The planet's collider is off once it explodes, and the fleet flies on.
        Assert.False(planet.GetComponent<BoxCollider2D>().enabled);
        float y = Leader.position.y;
        Run("frames 5");
        Assert.True(Leader.position.y > y);
        Run("frames 60");
        Assert.True(planet == null);
    }

    [Fact]
    public void MagnetPullsPartsForTenSeconds()
    {
        StartFromMenu();
        Run("SpaceshipMain.MagnetBtn");
        // "0" because the single magnet from the first launch was used.
        Assert.Equal("0", Fleet.extrasText[0].text);
        GameObject part = Spawn(Find<SpawnPlanets>().extraPartPrefab, Leader.position.x + 2, Leader.position.y + 3);
        Run("frames 60");
        Assert.True(part == null);
        Assert.True(Fleet.childSpaceships.Count > 1);
        // 60 frames at 1/60 s are 1 of 10 seconds, so the fill is about 0.9.
        Assert.InRange(Fleet.shieldImg.fillAmount, 0.8f, 0.95f);
        // 620 frames in all pass the 600 of ten seconds.
        Run("frames 560");
        Assert.False(Fleet.magnet);
        Assert.Equal(1, Fleet.shieldImg.fillAmount);
    }

    [Fact]
    public void PowerUpButtonsWithNoneLeftDoNothing()
    {
        Start("Game");
        Run("SpaceshipMain.MagnetBtn", "SpaceshipMain.ShieldBtn", "SpaceshipMain.ExplodeBtn");
        Assert.False(Fleet.magnet || Fleet.shield);
        Assert.All(FindAll<Planet>(), p => Assert.True(p.GetComponent<BoxCollider2D>().enabled));
        Assert.Equal(new[] { "0", "0", "0" }, Fleet.extrasText.Select(t => t.text));
    }

    [Fact]
    public void ShieldTakesOneHitThenShipsAreLost()
    {
        StartFromMenu();
        Run("SpaceshipMain.ShieldBtn");
        // The leader's third child is the shield's visual.
        Assert.True(Leader.GetChild(2).gameObject.activeSelf);
        // Something solid that is not a planet keeps the shield.
        GameObject rock = new GameObject("Rock");
        rock.AddComponent<BoxCollider2D>().transform.position = new Vector2(Leader.position.x, Leader.position.y + 0.5f);
        Run("frames 2");
        Assert.True(Fleet.shield);
        Object.Destroy(rock);
        // Health 5 against one ship: the shield takes the hit and the planet explodes. The second
        // hit below, without a shield, ends the game.
        Planet planet = FlyInto(5);
        Run("frames 10");
        Assert.False(planet.GetComponent<BoxCollider2D>().enabled);
        Assert.False(Fleet.shield || Leader.GetChild(2).gameObject.activeSelf || Fleet.dead);
        FlyInto(5);
        Run("frames 10");
        Assert.True(Fleet.dead);
    }

    [Fact]
    public void BombExplodesThePlanetsWithinSixUnits()
    {
        StartFromMenu();
        Run("frames 80");
        float y = Leader.position.y;
        Planet[] near = FindAll<Planet>().Where(p => Mathf.Abs(p.transform.position.y - y) < 6).ToArray();
        Assert.NotEmpty(near);
        Run("SpaceshipMain.ExplodeBtn");
        // Exactly the planets within 6 units of the leader's y lose their colliders.
        Assert.All(FindAll<Planet>(), p => Assert.Equal(!near.Contains(p), p.GetComponent<BoxCollider2D>().enabled));
        Assert.Equal("0", Fleet.extrasText[1].text);
    }

    [Fact]
    public void RestartReloadsTheGameAndMenuOrEscapeLeaves()
    {
        StartFromMenu();
        SpaceshipMain first = Fleet;
        Run("SpaceshipMain.RestartBtn");
        // Fleet is looked up again, so after the restart it is a new object.
        Assert.True(first == null && Fleet != null);
        Run("SpaceshipMain.MenuBtn");
        Assert.True(Find<Menu>() != null);
        // Escape in the game goes back to the menu.
        Run("Menu.PlayBtn", "key Escape");
        Assert.True(Find<Menu>() != null && Fleet == null);
    }
}
