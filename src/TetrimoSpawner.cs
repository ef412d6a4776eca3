/*
 * Singleton that owns the spawn points found among its children and the parallel spawnedTetrimos
 * array, where index i belongs to spawn point i. The spawn routine generates three random
 * Tetrimos, places them beside their points, slides them in one after another and then asks Grid
 * whether the game is over. It can also load fixed layouts from prefabs, reset, and save or
 * restore the spawn points.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TetrimoSpawner : MonoBehaviour {

    public TetrimoConfiguration[] tetrimoConfigurations;
    public Tetrimo[] spawnedTetrimos;
	public TetrimoSpawnPoint[] tetrimoSpawnPoints;
    /// <summary>
    /// Set in Awake; Tetrimo reads scaleFactorOnSpawnPoint through it.
    /// </summary>
    public static TetrimoSpawner instance;
    public float scaleFactorOnSpawnPoint;

    int spawns = 0;

    void Awake() {
        instance = this;
        tetrimoSpawnPoints = GetComponentsInChildren<TetrimoSpawnPoint>();
		spawnedTetrimos = new Tetrimo[tetrimoSpawnPoints.Length];
    }

    // Use this for initialization
    void Start () {	}

	// Update is called once per frame
	void Update () {	}

    public IEnumerator TetrimoSpawnRoutine(bool saveState = false, bool playSpawnSound = true) {
        // SpawnNewTetrimos reads one entry per spawn point, so this count must be at least the
        // number of spawn points.
        SpawnNewTetrimos(GenerateRandomTetrimos(3));
        if (playSpawnSound && SoundsManager.instance != null) SoundsManager.instance.PlayTetrimoSpawn();
        yield return StartCoroutine(DOTetrimoSpawnAnimation());

        // The game-over check runs only after the slide-in animation has finished.
        if (Grid.instance.IsGameOver()) {
            StartCoroutine(BramerexGameManager.instance.GameOver());
            Debug.Log("GAME OVER");
        }
        else {
            Debug.Log("GAME CAN CONTINUE");
        }
    }

    public void SpawnNewTetrimos(Tetrimo[] tetrimoToSpawn, bool willBeAnimated = true) {
        int counter = 0;
		spawns++;

        foreach (var tetrimoSpawnPoint in tetrimoSpawnPoints) {
            Tetrimo tetrimoGO = null;
			// Null entries leave that spawn point and its slot untouched.
			if (tetrimoToSpawn[counter] != null) {
                tetrimoGO = tetrimoToSpawn[counter];
            }

			if (tetrimoGO != null) {

                tetrimoGO.assignedSpawnPoint = tetrimoSpawnPoint;
                tetrimoGO.transform.position = tetrimoSpawnPoint.transform.position;

                if (willBeAnimated) {
                    // Subtracting (-5, 0, z) moves the piece 5 units right and sets its z to 0,
                    // because the point's z is subtracted from itself. The slide-in animation then
                    // carries it back.
                    tetrimoGO.transform.position -= new Vector3(-5, 0, tetrimoSpawnPoint.transform.position.z);
                }

                // The scale is multiplied rather than assigned, so it assumes a fresh full-size
                // Tetrimo; for example, scale 1 with a factor of 0.5 gives 0.5.
                tetrimoGO.transform.localScale *= scaleFactorOnSpawnPoint;
                tetrimoSpawnPoint.assignedTetrimo = tetrimoGO;
				spawnedTetrimos[counter] = tetrimoGO;
			}
            counter++;
        }
    }

    /// <summary>
    /// The wait shrinks by 0.2/7 before each Tetrimo, giving about 0.121, 0.093 and 0.064 s for
    /// three. Each return takes 0.2 s.
    /// </summary>
    public IEnumerator DOTetrimoSpawnAnimation() {
        float waitTime = 0.15f;
        foreach (var tetrimo in spawnedTetrimos) {
            float decreaseFactor = 0.2f / 7;
            waitTime -= decreaseFactor;
            yield return new WaitForSeconds(waitTime);
            StartCoroutine(tetrimo.DOOnReturnToSpawnPointRoutine(0.2f));
        }
    }

    public Tetrimo[] GenerateRandomTetrimos(int lenght) {
        Tetrimo[] randomTetrimos = new Tetrimo[lenght];
        for (int i = 0; i < randomTetrimos.Length; i++) {

            // Each configuration is equally likely, since the integer upper bound is exclusive.
            int randomConfigurationIndex = UnityEngine.Random.Range(0, tetrimoConfigurations.Length);

            TetrimoGenerator2 tetrimoGenerator = new TetrimoGenerator2();
            randomTetrimos[i] = tetrimoGenerator.GenerateTetrimoByConfiguration(tetrimoConfigurations[randomConfigurationIndex]);
        }
        return randomTetrimos;
    }
	
    /// <summary>
    /// Destroyed Tetrimos compare equal to null, so this is true once every slot has been placed or
    /// destroyed.
    /// </summary>
    public bool HasToSpawnNewTetrimos() {
        for (int i = 0; i < spawnedTetrimos.Length; i++) {
            if (spawnedTetrimos[i] != null) {
                return false;
            }
        }
        return true;
    }

    public Tetrimo[] GetCurrentSpawnedTetrimos() {
        // A shallow copy: the array is new, but the Tetrimos are shared.
        return (Tetrimo[])spawnedTetrimos.Clone();
    }

    public void SetSpawnedTetrimosByConfiguration(string[] config) {
        Tetrimo[] tetrimos = new Tetrimo[config.Length];

        foreach (var spawnedTetrimo in spawnedTetrimos) {
            // Stops this spawner's running coroutines, including any slide-in, before the Tetrimos
            // they animate are destroyed.
            StopAllCoroutines();
            if (spawnedTetrimo != null) DestroyImmediate(spawnedTetrimo.gameObject);
        }

        for (int i = 0; i < tetrimos.Length; i++) {
            // Loads prefabs by name from "Tetrimos/" and places them without the slide-in offset.
            tetrimos[i] = Instantiate(Resources.Load<Tetrimo>("Tetrimos/" + config[i]));
        }

        SpawnNewTetrimos(tetrimos, false);
    }

    /// <summary>
    /// Destroyed entries then read as null, which is what HasToSpawnNewTetrimos checks. A new spawn
    /// is started without its sound.
    /// </summary>
    public void Reset(bool spawnNewTetrimos = true) {

        spawns = 0;

        foreach (var spawnedTetrimo in spawnedTetrimos) {
            if (spawnedTetrimo != null) { 
                DestroyImmediate(spawnedTetrimo.gameObject);
			}
		}

        if (spawnNewTetrimos) { 
            StartCoroutine(TetrimoSpawnRoutine(false, false));
        }
    }

    public TetrimoSpawnerData Serialize() {
        TetrimoSpawnerData data = new TetrimoSpawnerData();

        data.tetrimoSpawnPoints = new TetrimoSpawnPointData[tetrimoSpawnPoints.Length];
        for (int i = 0; i < tetrimoSpawnPoints.Length; i++) {
            data.tetrimoSpawnPoints[i] = tetrimoSpawnPoints[i].Serialize();
        }
        return data;
    }

    public void Deserialize(TetrimoSpawnerData data) {
        this.Reset(false);

        // The array is sized from the save, but the loop walks the current spawn points, so the
        // save needs at least that many entries.
        spawnedTetrimos = new Tetrimo[data.tetrimoSpawnPoints.Length];

        for (int i = 0; i < tetrimoSpawnPoints.Length; i++) {
            if (data.tetrimoSpawnPoints[i].isFilled) {
                tetrimoSpawnPoints[i].Deserialize(data.tetrimoSpawnPoints[i]);
                // Applies the same spawn-point shrink as SpawnNewTetrimos to the rebuilt Tetrimo.
                tetrimoSpawnPoints[i].assignedTetrimo.transform.localScale *= scaleFactorOnSpawnPoint;
                spawnedTetrimos[i] = tetrimoSpawnPoints[i].assignedTetrimo;
            }
        }
    }
}

[System.Serializable]
public class TetrimoSpawnerData {
    public TetrimoSpawnPointData[] tetrimoSpawnPoints;
}
