/*
 * Moves the UFO through four modes in Update. Free glides between random TargetPoints for a random
 * time; Follow steers toward the tagged player; Catched starts when the child trigger calls
 * CatchPlayer(true) and makes gravity point upward for UpCarTime; AfterCatched restores gravity,
 * resumes point-to-point flight and returns to Free once NoEffectBeamTime has passed.
 * currentFlyTime is the single timer shared by all modes, and it is reset at most changes.
 * Physics.gravity is global, so the lift affects every rigidbody in the scene.
 */
using UnityEngine;
using EasyRoads3Dv3;

public class UFOFollowPlayer : MonoBehaviour {
	private float needFreeFlyTime,needFollowFlyTime;

	[Header("Текущий режим полёта")]
	public FlyType CurType;

	private float currentFlyTime;
	private float pointToPointFlyTime = 0f;
	[Header("Точки к которым будет летать в свободное время")]
	public Transform[] TargetPoints;
	private Transform lastTargetPoint;
	private Vector3 startPosition;
	private bool playerCatched;
	[Header("Тэг игрока")]
	public string Tag = "Player";
	[Header("Минимальное время свободного полёта")]
	public float minFreeFlyTime = 10f;
	[Header("Максимальное время свободного полёта")]
	public float maxFreeFlyTime = 20f;
	[Header("Минимальное время преследования игрока")]
	public float minFollowFlyTime = 20f;
	[Header("Максимальное время преследования игрока")]
	public float maxFollowFlyTime = 30f;
	[Header("Скорость при свободном движении")]
	public float speedFree = 60f;
	[Header("Скорость при движении к игроку")]
	public float speed = 60f;
	[Header("Время поднятия тачки вверх")]
	public float UpCarTime = 4f;
	[Header("Время бездействия луча")]
	public float NoEffectBeamTime = 5f;
	// Use this for initialization
	void Start () {
		CurType = FlyType.Free;
		currentFlyTime = 0f;
		// Random.Range with floats picks a value within the bounds, 10 to 20 seconds by default.
		needFreeFlyTime = UnityEngine.Random.Range(minFreeFlyTime, maxFreeFlyTime);
		startPosition = transform.position;
		// TargetPoints needs at least one entry, or the indexing throws.
		lastTargetPoint = TargetPoints [UnityEngine.Random.Range(0,TargetPoints.Length)];
	}

	private void FollowTarget(){
		// The travel time: 120 units at speedFree 60 give 2 s, and the Lerp fraction goes from 0 to
		// 1 over that time.
		float flyTime = Vector3.Distance (lastTargetPoint.position, startPosition)/speedFree;
		pointToPointFlyTime += Time.deltaTime;
		if (pointToPointFlyTime < flyTime) {
			transform.position = Vector3.Lerp (startPosition, lastTargetPoint.position, pointToPointFlyTime/flyTime);
			return;
		}
		SetNewTarget ();
	}

	private void FollowPlayer(){
		// Returns without moving when no object carries the tag.
		if (GameObject.FindGameObjectWithTag (Tag) == null)
			return;
		// Replacing the target's y with the UFO's own keeps the heading level: UFO at (0,50,0) and
		// player at (10,0,0) give direction (10,0,0).
		transform.rotation = Quaternion.LookRotation (new Vector3 (GameObject.FindGameObjectWithTag (Tag).transform.position.x, transform.position.y, GameObject.FindGameObjectWithTag (Tag).transform.position.z) - transform.position);
		// At speed 60 and 60 frames per second, each frame moves one unit.
		transform.position = transform.position + transform.forward * speed * Time.deltaTime;
	}
	private void SetNewTarget(){
		Transform newTarget;
		do {
			newTarget = TargetPoints [UnityEngine.Random.Range (0, TargetPoints.Length)];
		} while (newTarget == lastTargetPoint);
		// Starting the Lerp from the current position avoids a jump when a new leg begins.
		startPosition = transform.position;
		pointToPointFlyTime = 0;
		lastTargetPoint = newTarget;
	}

	// Update is called once per frame
	void Update () {
		currentFlyTime += Time.deltaTime;
		switch (CurType) {
		case FlyType.Free:
			FollowTarget ();
			// Free mode is also entered from AfterCatched without a timer reset, so that free
			// period is measured from the end of the catch.
			if (currentFlyTime > needFreeFlyTime) {
				CurType = FlyType.Follow;
				currentFlyTime = 0;
				needFollowFlyTime = UnityEngine.Random.Range(minFollowFlyTime, maxFollowFlyTime);
				GetComponentInChildren<UFOCatchPlayer> ().ChangeColor (true);
			}
			break;
		case FlyType.Follow:
			FollowPlayer ();
			if (currentFlyTime > needFollowFlyTime) {
				CurType = FlyType.Free;
				currentFlyTime = 0;
				needFreeFlyTime = UnityEngine.Random.Range(minFreeFlyTime, maxFreeFlyTime);
				SetNewTarget ();
				GetComponentInChildren<UFOCatchPlayer> ().ChangeColor (false);
			}
			break;
		case FlyType.Catched:
			if (currentFlyTime > UpCarTime) {
				CurType = FlyType.AfterCatched;
				Physics.gravity = new Vector3 (0f, -9.81f, 0f);
				currentFlyTime = 0f;
				needFreeFlyTime = UnityEngine.Random.Range(minFreeFlyTime, maxFreeFlyTime);
				SetNewTarget ();
			}
			break;
		case FlyType.AfterCatched:
			FollowTarget ();
			// Catched already picked needFreeFlyTime and a target, so only the color and the mode
			// change here.
			if (currentFlyTime > NoEffectBeamTime) {
				GetComponentInChildren<UFOCatchPlayer> ().ChangeColor (false);
				CurType = FlyType.Free;
			}
			break;
		}
	}

	public void CatchPlayer(bool catched){
		if (catched) {
			currentFlyTime = 0;
			CurType = FlyType.Catched;
			Physics.gravity = new Vector3 (0f, 9.81f, 0f);
		}
		else
			currentFlyTime = UpCarTime;
	}

	void OnCollisionEnter(Collision collision) {
		if (CurType == FlyType.Follow)
			currentFlyTime = needFollowFlyTime;
	}
}
