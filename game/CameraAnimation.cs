/*
 * Flies this object along a path built from the children of the GameObject named "CameraPath",
 * then asks the player whether to start the level. Start reads the waypoints, splits each segment
 * into steps of about 4 units, smooths the result three times by corner cutting, hides the path
 * object and builds cumulative distances. Play runs the PlayTutorial coroutine, which turns
 * elapsed unscaled time into a distance along the path and places the object there, with canvasUI
 * hidden. At the end it restores the start position and shows an InfoNotice whose buttons launch
 * the level, replay the flight or return to the main menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CameraAnimation : MonoBehaviour
{
	public float duration = 35.0f;									// in Sekunden
	public GameObject tempSphere;
	public GameObject pfeile;
	public GameObject canvasCameraTutorial;
	public GameObject canvasUI;
	/// <summary>
	/// Unscaled start time of the flight; PlayTutorial sets it back to -1 when done, and
	/// FinishFlight moves it earlier by duration to end the flight.
	/// </summary>
	[HideInInspector] public float timer = -1;						// wann setzt Animation ein?

	private List<Vector3> goals = new List<Vector3>();
	private List<Vector3> smoothedPath = new List<Vector3>();
	private GameObject cameraPath;
	/// <summary>
	/// Cumulative length up to each point of smoothedPath; entry 0 is 0, so the last entry equals
	/// totalLength.
	/// </summary>
	private List<float> pathDistances = new List<float>();
	private float timePercentage = 0.0f;
	private float totalLength = 0.0f;
	/// <summary>
	/// Where the segment search in PlayTutorial starts; within one flight the wanted distance only
	/// grows, so the search never needs to go back.
	/// </summary>
	private int currPathIndex = 0;
	private Vector3 initialPosition;

	// -------------------------------------------------------------------------

	private void Awake()
	{
		// PlayTutorial puts the object back here when the flight ends.
		this.initialPosition = this.gameObject.transform.position;
		this.smoothedPath = new List<Vector3>();
	}

	// wird fuer den Weg im Tutorial benutzt 
	private void SubdividePath(GameObject inputParent, ref List<Vector3> outputList, float divLength)
	{
		outputList.Clear();
		// gehe alle Wegpunkte durch
		for (int i = 0; i < inputParent.transform.childCount; i++)
		{
			// falls das nicht der letzte ist, ...
			if (i < inputParent.transform.childCount-1)
			{
				Vector3 origin = inputParent.transform.GetChild(i).position;
				Vector3 destination = inputParent.transform.GetChild(i+1).position;
				// berechne diese Distanz
				Vector3 originToDestination = destination-origin;
				float totalLength = originToDestination.magnitude;
				// und in wie viele Segmente zerlegt werden muss
				int numPartitions = Mathf.Max(1, (int)(totalLength/divLength));
				// Example: a 10 unit segment with divLength 4 gives 2 partitions of 5 units,
				// points at 0 and 5; a segment shorter than divLength keeps its start point.
				float oldLength = totalLength/numPartitions;
				// generiere Punkte, die zusaetzlich in diesem Segment liegen
				for (int j = 0; j < numPartitions; j++)
				{
					// Points are spaced oldLength apart from origin; the destination itself comes
					// from the next segment's first point or, for the last child, from the else
					// branch.
					Vector3 addVec = originToDestination.normalized*oldLength*j;
					Vector3 newPoint = origin+addVec;
					outputList.Add(newPoint);
				}
			}
			else
			{
				// ... andernfalls fuege Endpunkt hinzu
				outputList.Add(inputParent.transform.GetChild(i).position);
			}
		}
	}

	// es wird ein kubischer Linienzug an inputList durch outputList durchgelegt
	private void SmoothPath (ref List<Vector3> outputPath)
	{
		// The points are copied first because outputPath is cleared and refilled from them.
		List<Vector3> inputPath = new List<Vector3>();
		for (int i = 0; i < outputPath.Count; i++)
		{
			inputPath.Add(outputPath[i]);
		}
		outputPath.Clear();
		// Needs at least one point or this throws; with fewer than three the loop is skipped and
		// only first and last are written, so a single point appears twice.
		outputPath.Add(inputPath[0]);
		// gehe alle Wegpunkte (-2) durch
		for (int i = 0; i < inputPath.Count-2; i++)
		{
			Vector3 Q_0 = (inputPath[i+1]-inputPath[i])*0.5f+inputPath[i];
			Vector3 Q_1 = (inputPath[i+2]-inputPath[i+1])*0.5f+inputPath[i+1];
			// Q_0 and Q_1 are the midpoints of the two edges at corner i+1, and Q_2 averages the
			// midpoint of Q_0Q_1 with that corner; for (0,0),(2,0),(2,2) this gives Q_0 (1,0), Q_1
			// (2,1), Q_2 (1.75,0.25).
			Vector3 Q_2 = ((Q_1-Q_0)*0.5f+Q_0+inputPath[i+1])*0.5f;
			outputPath.Add(Q_0);
			outputPath.Add(Q_2);
			// Q_1 is only added for the last triple because for the others it equals the next
			// triple's Q_0; n points (n of at least 3) become 2n-1.
			if (i == inputPath.Count-3)
			{
				outputPath.Add(Q_1);
			}
		}
		// fuege letzten Punkt an (ohnehin im Weg enthalten)
		outputPath.Add(inputPath[inputPath.Count-1]);
	}

	// -------------------------------------------------------------------------

	private void Start()
	{
		// suche CameraPath-Bezeichnung
		GameObject pathParent = GameObject.Find("CameraPath");
		// fuege jeweiligen Eltern-Stein der jeweilig aktiven Camera-WaySpheres hinzu
		for (int i = 0; i < pathParent.transform.childCount; i++)
		{
			goals.Add(pathParent.transform.GetChild(i).gameObject.transform.position);
		}
		// Vorbereitung fuer das spaetere Verfahren zur Wegglaettung mit Catmull-Rom
		this.cameraPath = GameObject.Find("CameraPath");
		// Each of the three smoothing passes nearly doubles the point count while keeping both end
		// points.
		this.SubdividePath(this.cameraPath, ref this.smoothedPath, 4.0f);
		this.SmoothPath(ref this.smoothedPath);
		this.SmoothPath(ref this.smoothedPath);
		this.SmoothPath(ref this.smoothedPath);
		// Hidden only after its children's positions have been read.
		this.cameraPath.SetActive(false);
		
		// Point 0 adds a zero vector, so its cumulative distance is 0.
		for (int i = 0; i < this.smoothedPath.Count; i++)
		{
			Vector3 vecToBeAdded = Vector3.zero;
			if (i != 0)
			{
				vecToBeAdded = this.smoothedPath[i]-this.smoothedPath[i-1];
			}
			this.totalLength += vecToBeAdded.magnitude;
			this.pathDistances.Add(this.totalLength);
		}

		// The tutorial canvas stays hidden until PlayTutorial shows it.
		this.canvasCameraTutorial.SetActive(false);
	}
	
	// -------------------------------------------------------------------------
	
	public void Play()
	{
		this.currPathIndex = 0;
		this.timer = Time.unscaledTime;
		this.StartCoroutine(this.PlayTutorial());
	}

	private void LaunchLevel()
	{
		PersistentSingleton<GameController>.inst.tutorialShown = true;
		Time.timeScale = 1.0f;
		PersistentSingleton<FPSCounter>.inst.ClearFPSList();
	}
	
	private void ReplayTutorial()
	{
		this.timer = Time.unscaledTime;
		this.currPathIndex = 0;
		// Replay shows pfeile again because the end of each flight hides it.
		this.pfeile.SetActive(true);
		this.StartCoroutine(this.PlayTutorial());
	}
	
	// im Moment von Menu-Button aufgerufen
	public void ExitConfirmed()
	{
		// Destroys the GameController's object, resets LevelCounter state and loads scene index 1.
		Destroy(PersistentSingleton<GameController>.inst.gameObject);
		LevelCounter.checkpointsCleared.Clear();
		LevelCounter.SetCurrentTime(0.0f);
		if (LevelCounter.useMusic && (PersistentSingleton<MenuController>.inst != null))
		{
			PersistentSingleton<MenuController>.inst.FadeInMusic(0.6f);
		}
		if (PersistentSingleton<MenuController>.inst != null)
		{
			PersistentSingleton<MenuController>.inst.SetNativeResolution();
		}
		LevelCounter.activeMenu = 0;
		Application.LoadLevel(1);
	}
	
	/// <summary>
	/// Normalerweise muss man auf den Abspann warten. Mit diesem Button geht es direkt los.
	/// </summary>
	public void FinishFlight()
	{
		// Backdating the start by duration makes the elapsed time at least duration, so the loop
		// in PlayTutorial stops at its next check.
		this.timer = Time.unscaledTime-this.duration;
	}

	private IEnumerator PlayTutorial()
	{
		this.canvasUI.SetActive(false);
		this.canvasCameraTutorial.SetActive(true);
		// The loop ends half a second before duration, so the object never reaches the last path
		// point before being reset.
		while (Time.unscaledTime-this.timer < this.duration-0.5f)
		{
			this.timePercentage = Mathf.Clamp((Time.unscaledTime-this.timer)/this.duration, 0.0f, 1.0f);
			float desiredDistance = this.timePercentage*this.totalLength;
			
			int j = this.currPathIndex;
			// Finds the first point whose cumulative distance exceeds the wanted one; the segment
			// starts one point earlier. With distances 0, 2, 5, 9 and 6 wanted, j stops at 3, the
			// index becomes 2 and the offset is 1.
			while (j < this.smoothedPath.Count)
			{
				if (desiredDistance-this.pathDistances[j] < 0)
				{
					break;
				}
				j++;
			}
			if (j < this.smoothedPath.Count)
			{
				this.currPathIndex = j-1;
			}
			else
			{
				// Past the end the last point is used and vectorToNextPoint stays zero.
				this.currPathIndex = this.smoothedPath.Count-1;
			}
			
			float offsetLength = desiredDistance-this.pathDistances[this.currPathIndex];
			Vector3 vectorToNextPoint = Vector3.zero;
			if (this.currPathIndex < this.smoothedPath.Count-1)
			{
				vectorToNextPoint = (this.smoothedPath[this.currPathIndex+1]-this.smoothedPath[this.currPathIndex]).normalized;
			}
			vectorToNextPoint *= offsetLength;
			this.gameObject.transform.position = this.smoothedPath[this.currPathIndex]+vectorToNextPoint;

			// Advances once per frame.
			yield return 0;
		}
		this.gameObject.transform.position = this.initialPosition;
		this.canvasCameraTutorial.SetActive(false);
		this.canvasUI.SetActive(true);
		this.timer = -1;
		this.pfeile.SetActive(false);
		// Start-Frage, ob das Level gestartet werden soll 
		GameObject infoNoticeGO = Instantiate(PersistentSingleton<GameController>.inst.infoNotice) as GameObject;
		InfoNotice infoNoticeScript = infoNoticeGO.GetComponent<InfoNotice>();
		infoNoticeScript.SetText("Are you ready?");
		infoNoticeScript.SetDialogType(DialogType.ReadyQuestion);
		Button buttonYes = infoNoticeScript.ActivateYes();
		buttonYes.onClick.AddListener(() => {
			this.LaunchLevel();
		});
		Button buttonNo = infoNoticeScript.ActivateNo();
		buttonNo.onClick.AddListener(() => {
			this.ReplayTutorial();
		});
		Button buttonExit = infoNoticeScript.ActivateMainMenu();
		buttonExit.onClick.AddListener(() => {
			this.ExitConfirmed();
		});
	}
}
