/*
 * Spawns planets and pickups ahead of a spaceship as it climbs. Each Update compares the ship's
 * height with yPos, the next row's y, and yPosBlock, the height that triggers a full row. It then
 * calls createPlanets and refreshPlanetsHealth in that order, so health is rolled only for the
 * batch just placed. Planets sit in five fixed lanes, and one planet is forced below the fleet's
 * child spaceship count when none already is.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnPlanets : MonoBehaviour
{
    public Sprite[] planets, specialEffects;
    public GameObject planetPrefab, extraPartPrefab, spaceShip, specialPrefab;
    public float yPos,
           yPosBlock;
    float dist;
    int randomHorizontalPos;
    /// <summary>
    /// Holds only the current batch because it is replaced before every createPlanets call, so lane
    /// checks and health rolls ignore earlier rows.
    /// </summary>
    List<GameObject> spawnedPlanets;
    float[] horizontalPos;
    SpaceshipMain main;

    private void Start()
    {
        yPos = 6;
        yPosBlock = 25;
        main = FindObjectOfType<SpaceshipMain>();
        spawnedPlanets = new List<GameObject>();
        createPlanets(1);
        refreshPlanetsHealth();
        yPos += Random.Range(2, 6);
    }

    private void Update()
    {
        if (spaceShip != null)
        {
            dist = Vector2.Distance(new Vector2(0, spaceShip.transform.position.y), new Vector2(0, yPos));

            // The full row takes precedence over the single planet. Afterwards the marker moves 25
            // units above the ship, so full rows recur about every 18 units of climb.
            if (yPosBlock - spaceShip.transform.position.y < 7)
            {
                spawnedPlanets = new List<GameObject>();

                createPlanets(5);

                refreshPlanetsHealth();

                yPosBlock = spaceShip.transform.position.y + 25;
                yPos += Random.Range(2, 4);
            }
            else if (dist < 20)
            {
                // A single planet is spawned whenever the next row is within 20 units of the ship,
                // then yPos advances 1 or 2 units.
                spawnedPlanets = new List<GameObject>();

                createPlanets(1);

                refreshPlanetsHealth();

                yPos += Random.Range(1, 3);
            }
        }
    }

    void createPlanets(int size)
    {
        horizontalPos = new float[] { -2.4f, -1.2f, 0, 1.2f, 2.4f };
        // The batch shares one random starting lane, and checkPositions moves each planet off
        // lanes already taken, so a batch of five fills each of the five lanes once.
        randomHorizontalPos = Random.Range(0, horizontalPos.Length);

        for (int i = 0; i < size; i++)
        {
            GameObject go = Instantiate(planetPrefab, new Vector2(horizontalPos[randomHorizontalPos], yPos), Quaternion.identity);
            go.GetComponent<SpriteRenderer>().sprite = planets[Random.Range(0, 5)];
            checkPositions(go);
            spawnedPlanets.Add(go);
        }

        createBodyPart();
    }

    void createBodyPart()
    {
        bool specialEffectBool = false;
        // spawnTimes is 0 or 1, so each batch gets at most one pickup.
        int spawnTimes = Random.Range(0, 2);


        for (int i = 0; i < spawnTimes; i++)
        {
            if (main.score > 100 && !specialEffectBool)
            {
                // rand is 0 to 98, so values 96 to 98 give a special pickup in 3 of 99 draws once
                // score exceeds 100.
                int rand = Random.Range(0, 99);


                if (rand > 95)
                {
                    specialEffectBool = true;
                    int num = Random.Range(0, 3);
                    GameObject go = Instantiate(specialPrefab, new Vector2(Random.Range(-2.4f, 2.4f), Random.Range(yPos - 4, yPos - 1)), Quaternion.identity);

                    if (num == 0)
                    {
                        go.transform.name = "magnet";
                        go.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = specialEffects[0];
                    }
                    else if (num == 1)
                    {
                        go.transform.name = "shield";
                        go.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = specialEffects[1];
                    }
                    else if (num == 2)
                    {
                        go.transform.name = "explode";
                        go.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = specialEffects[2];
                    }
                }
                else
                    Instantiate(extraPartPrefab, new Vector2(Random.Range(-2.4f, 2.4f), Random.Range(yPos - 4, yPos - 1)), Quaternion.identity);
            }
            else
                Instantiate(extraPartPrefab, new Vector2(Random.Range(-2.4f, 2.4f), Random.Range(yPos - 4, yPos - 1)), Quaternion.identity);

        }
    }

    void checkPositions(GameObject go)
    {
        for (int i = 0; i < spawnedPlanets.Count; i++)
        {
            // Rerolls the lane while it matches a placed planet. The recursive call rechecks every
            // planet from the start, so on return the x differs from each one.
            while (go.transform.position.x == spawnedPlanets[i].transform.position.x)
            {
                randomHorizontalPos = Random.Range(0, horizontalPos.Length);
                go.transform.position = new Vector2(horizontalPos[randomHorizontalPos], go.transform.position.y);
                checkPositions(go);
            }
        }
    }

    void refreshPlanetsHealth()
    {
        for (int i = 0; i < spawnedPlanets.Count; i++)
        {
            spawnedPlanets[i].GetComponent<Planet>().health = Random.Range(7, 40);
        }

        for (int i = 0; i < spawnedPlanets.Count; i++)
        {
            // If any planet already has less health than the fleet's child spaceship count, the
            // rolled values are kept.
            if (spawnedPlanets[i].GetComponent<Planet>().health < spaceShip.transform.parent.GetComponent<SpaceshipMain>().childSpaceships.Count)
            {
                return;
            }
        }

        int weakIndex = Random.Range(0, spawnedPlanets.Count);
        // Otherwise one random planet gets the count minus 2 or minus 1, so a fleet of 10 gives 8
        // or 9.
        spawnedPlanets[weakIndex].GetComponent<Planet>().health = Random.Range(spaceShip.transform.parent.GetComponent<SpaceshipMain>().childSpaceships.Count - 2, spaceShip.transform.parent.GetComponent<SpaceshipMain>().childSpaceships.Count);

        // A fleet of 1 or 2 can roll -1 or 0, so that case is redrawn to at least 1.
        if (spawnedPlanets[weakIndex].GetComponent<Planet>().health <= 0)
            spawnedPlanets[weakIndex].GetComponent<Planet>().health = Random.Range(1, spaceShip.transform.parent.GetComponent<SpaceshipMain>().childSpaceships.Count);

        for (int i = 0; i < spawnedPlanets.Count; i++)
        {
            spawnedPlanets[i].GetComponent<Planet>().RefreshHealth();
        }
    }
}
