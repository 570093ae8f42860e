/*
 * Follows a player as a child camera and does two jobs. It makes buildings between camera and
 * player see-through, both those touching its own trigger collider and those hit by a ray toward
 * the player, and it restores them once they leave. It also keeps one UI arrow per other player,
 * shown only while that player is off screen, pointing from the centre of the screen toward them.
 * Game start and over events turn arrow creation on and off.
 */
using KEngine;
using System;
using System.Linq;
using System.Timers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CameraBehaviour : MonoBehaviour
{
	#region 参数和变量定义
	/// <summary>
	/// Added to the parent's position to aim the ray.
	/// </summary>
	public Vector3 rayOffset;
	[Range(0, 100)]
	public float distancePercent = 80;
	/// <summary>
	/// Tint given to see-through materials.
	/// </summary>
	public Color32 color = new Color32(112, 124, 174, 61);
	public GameObject arrowPrefab;
	/// <summary>
	/// Extra length added to the arrow's distance from the centre before it is clamped to the
	/// canvas edge.
	/// </summary>
	public int arrowOffset;

	private Transform _transform;
	private Transform _player;
	private Camera _camera;
	/// <summary>
	/// Guards arrow creation; cleared on game over so no new arrows appear.
	/// </summary>
	private bool _respawnArrow = true;

	/// <summary>
	/// One arrow object per other player, created lazily in Update.
	/// </summary>
	private System.Collections.Generic.Dictionary<BlackHole.BasePlayer, GameObject> _dict = new System.Collections.Generic.Dictionary<BlackHole.BasePlayer, GameObject>();

	/// <summary>
	/// Renderers made see-through this frame and last frame, used to find which ones to restore.
	/// </summary>
	System.Collections.Generic.List<MeshRenderer> _currentRends, _lastRends;
	#endregion

	// Use this for initialization
	void Start()
	{
		_transform = transform;
		_camera = GetComponent<Camera>();
		// The camera must be a child of the player it follows.
		_player = _transform.parent;

		_currentRends = new System.Collections.Generic.List<MeshRenderer>();
		_lastRends = new System.Collections.Generic.List<MeshRenderer>();

		// 给相机添加触发器
		gameObject.AddComponent<BoxCollider>().isTrigger = true;
		// Unity sends trigger events only when one side has a Rigidbody; kinematic and
		// gravity-free keeps the camera from being moved by physics.
		Rigidbody rd = gameObject.AddComponent<Rigidbody>();
		rd.useGravity = false;
		rd.isKinematic = true;

		if (arrowPrefab == null) arrowPrefab = Resources.Load<GameObject>("Prefabs/Arrow");

		EventControl.AddListener<int>(this, BlackHole.MesgEvent.Game_Start, OnGameStart);
		EventControl.AddListener(this, BlackHole.MesgEvent.Game_Over, OnGameOver);

		_canvasRT = KEngine.UiRoot.uiRoot.UiCanvas.Canvas.GetComponent<RectTransform>();
	}

	#region 事件

	private void OnDestroy()
	{
		// Arrows are destroyed here too, so none are left on the canvas after the camera goes.
		OnGameOver();
		EventControl.RemvoeListener(this);
	}

	private void OnGameStart(int value)
	{
		_respawnArrow = true;
	}

	private void OnGameOver()
	{
		_respawnArrow = false;
		foreach (var item in _dict)
		{
			Destroy(item.Value);
		}
		_dict.Clear();
	}
	#endregion

	void OnTriggerStay(Collider c)
	{
		SetAlpha(c.transform, true);
	}

	void OnTriggerExit(Collider c)
	{
		SetAlpha(c.transform, false);
	}

	void SetAlpha(Transform t, bool alpha)
	{
		MeshRenderer[] rends = t.GetComponentsInChildren<MeshRenderer>();
		if (rends != null)
		{
			foreach (var item in rends)
			{
				Material[] mats = item.materials;
				// The material's shader is swapped by name; only the see-through case changes the
				// colour.
				string shaderName = alpha ? "Mobile/Diffuse Alpha" : "Mobile/Diffuse";
				foreach (var mat in mats)
				{
					mat.shader = Shader.Find(shaderName);
					if (alpha) mat.color = color;
				}
			}
		}
	}

	void Update()
	{
		// 从相机位置向玩家发射一条射线
		Vector3 end = _player.position + rayOffset;
		Vector3 dir = end - _transform.position;
		float distance = Vector3.Distance(_transform.position, end);
		// The ray is cut to distancePercent of the full distance. Example: 50 units at 80 gives
		// 40.
		float fakeDis = distance / 100 * distancePercent;
		Vector3 newEnd = _transform.position + fakeDis / distance * dir;
		float realDis = Vector3.Distance(_transform.position, newEnd);

		// 把射线击中的东西设置为透明效果
		RaycastHit[] hits = Physics.RaycastAll(_transform.position, dir, realDis);
		for (int i = 0; i < hits.Length; i++)
		{
			RaycastHit hit = hits[i];
			string tag = hit.collider.gameObject.tag;
			if (tag == "building")
			{
				SetAlpha(hit.transform, true);
				MeshRenderer rd = hit.transform.GetComponent<MeshRenderer>();
				// Only the renderer on the hit transform itself is tracked, though SetAlpha
				// changes all its children.
				if (rd && !_currentRends.Contains(rd)) _currentRends.Add(rd);
			}
		}

		// 取消多余的透明效果
		for (int i = _lastRends.Count - 1; i >= 0; i--)
		{
			MeshRenderer renderer = _lastRends[i];
			if (!_currentRends.Contains(renderer))
			{
				// A destroyed renderer compares as null, so it is dropped without a shader change.
				if (renderer) SetAlpha(renderer.transform, false);
				_lastRends.RemoveAt(i);
			}
		}

		_lastRends.AddRange(_currentRends);
		_currentRends.Clear();

		if (BlackHole.SceneMgr.Instance.Player == null) return;
		if (BlackHole.PlayerPool.GetPlayers().Count < 1) return;

		// 设置头顶箭头
		foreach (var item in BlackHole.PlayerPool.GetPlayers())
		{
			if (item.Equals(BlackHole.SceneMgr.Instance.Player))
				continue;

			if (!_dict.ContainsKey(item) && _respawnArrow)
			{
				// 生成箭头
				GameObject go = GameObject.Instantiate(arrowPrefab, KEngine.UiRoot.uiRoot.UiCanvas.transform);
				// First sibling puts the arrow behind the other children of the canvas.
				go.transform.SetAsFirstSibling();
				go.GetComponentInChildren<Image>().color = item.SkinColor;
				_dict.Add(item, go);
			}

			if (_dict != null && _dict.Count > 0)
			{
				SetOthersAt(BlackHole.SceneMgr.Instance.Player.transform.position, item.transform.position, _dict[item]);
				bool result = IsInViewport(item.transform.position);
				// The arrow shows only while the player is outside the view.
				_dict[item].SetActive(!result);
			}
		}
	}

	RectTransform _canvasRT;

	/// <summary>
	/// 设置对象头顶箭头位置
	/// </summary>
	/// <param name="playerPos"></param>
	/// <param name="otherPos"></param>
	/// <param name="ui"></param>
	void SetOthersAt(Vector3 playerPos, Vector3 otherPos, GameObject ui)
	{
		Vector3 dir = new Vector3(otherPos.x, 0, otherPos.z) - new Vector3(playerPos.x, 0, playerPos.z);
		dir = new Vector3(dir.x, dir.z, 0);
		float angle = Vector3.Angle(Vector3.up, dir);
		Vector3 c = Vector3.Cross(Vector3.up, dir);
		// The cross product's z is -dir.x, so targets on the right get a negative, clockwise
		// angle.
		angle *= Mathf.Sign(Vector3.Dot(c, Vector3.forward));
		ui.transform.eulerAngles = new Vector3(0, 0, angle);


		// move ui
		float xMax = _canvasRT.sizeDelta.x * 0.5f;
		float yMax = _canvasRT.sizeDelta.y * 0.5f;
		dir = dir.normalized * (xMax > yMax ? xMax + arrowOffset : yMax + arrowOffset);

		if (dir.x > xMax) dir.x = xMax;
		if (dir.x < -xMax) dir.x = -xMax;
		if (dir.y > yMax) dir.y = yMax;
		if (dir.y < -yMax) dir.y = -yMax;

		ui.GetComponent<RectTransform>().anchoredPosition3D = dir;
	}

	/// <summary>
	/// 物体是否在屏幕可视范围内
	/// </summary>
	/// <param name="worldPos"></param>
	/// <returns></returns>
	private bool IsInViewport(Vector3 worldPos)
	{
		Vector3 inViewport = _camera.WorldToViewportPoint(worldPos);

		// The in-front test is needed because points behind the camera can still map into the 0 to
		// 1 viewport range.
		var dir = (worldPos - _transform.position).normalized;
		float dot = Vector3.Dot(_transform.forward, dir);
		if (dot > 0 && inViewport.x >= 0 && inViewport.x <= 1 && inViewport.y >= 0 && inViewport.y <= 1)
		{
			return true;
		}
		return false;
	}
}
