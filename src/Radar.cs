/*
 * Places UI markers around a radar image to show the horizontal direction from the main camera to
 * tracked transforms. AddMarker clones a marker image under the radar for a transform, or returns
 * the existing entry for it. Update then repositions every marker each frame, either on an arc or
 * along the radar's width, and destroys markers whose transform is gone. ShowMarker, HideMarker
 * and RemoveMarker find entries by transform.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class Radar : MonoBehaviour {
	public Image markerTemplate;
	
	public class RadarMarker {
		public Transform tr;
		public Image marker;
	}
	
	Image baseImage;
	List <RadarMarker> markers = new List<RadarMarker>();
	public bool radial = true;
	
	Vector3 relativeToTr;
	float angleToTr;
	float radius;
	Transform tr;
	RadarMarker marker;
	
	void Awake () {
		baseImage = GetComponent<Image>();
	}
	
	void Update () {
		if (tr == null) {
			// The main camera is looked up lazily and cached, and it is looked up again if the
			// cached transform becomes null.
			tr = Camera.main.transform;
		}
		
		for (int i = 0; i < markers.Count; i++) {
			marker = markers[i];
			
			if (marker.tr != null) {
				// get distance vector in relation to target
				relativeToTr = marker.tr.position - tr.position;
				// Height is dropped so only the horizontal direction counts.
				relativeToTr.y = 0;
				
				// get the angle in relation to target
				angleToTr = MathHelper.SignedAngle(tr.forward, relativeToTr);
				
				// Targets behind the camera are pinned to the side limits of the radar.
				angleToTr = Mathf.Clamp(angleToTr, -90, 90);
				
				if (radial) {
					radius = baseImage.rectTransform.rect.height + marker.marker.rectTransform.rect.height;
					
					// Angle 0 rotates right by 90 degrees, which places the marker straight up;
					// +90 places it at the right and -90 at the left, all at the base height plus
					// the marker height.
					marker.marker.rectTransform.anchoredPosition3D = Quaternion.Euler(0, 0, -angleToTr + 90) * Vector3.right * radius;
					// Turns the marker so its right axis runs along the arc.
					marker.marker.rectTransform.right = Quaternion.Euler(0, 0, 90) * (marker.marker.rectTransform.anchoredPosition3D - Vector3.zero);
				} else {
					float baseRadius = baseImage.rectTransform.rect.width * 0.5f;
					
					// Linear layout: the marker slides horizontally, scaled by half the radar
					// width.
					marker.marker.rectTransform.anchoredPosition3D = Vector3.right * MathHelper.NormalizeAngle(angleToTr, 90) * baseRadius;
				}
			} else {
				// remove
				Destroy(marker.marker.gameObject);
				markers.RemoveAt(i);
				// Steps back after RemoveAt so the next entry, now at this index, is not skipped.
				i--;
			}
		}
	}
	
	public RadarMarker AddMarker(Transform t) {
		return AddMarker(t, markerTemplate);
	}
	
	public RadarMarker AddMarker(Transform t, Image image) {
		// Only one marker is kept per transform; a repeat call returns the existing marker, and
		// the image passed in is ignored.
		if (!markers.Exists(m => m.tr == t)) {
			RadarMarker marker = new RadarMarker() { tr = t, marker = Instantiate(image) };
			
			marker.marker.transform.position = Vector3.zero;
			marker.marker.transform.rotation = Quaternion.identity;
			
			marker.marker.transform.SetParent(transform);
			
			marker.marker.rectTransform.anchoredPosition3D = Vector3.zero;
			marker.marker.gameObject.SetActive(true);
			
			markers.Add(marker);
			
			return marker;
		}
		
		return markers.Find(m => m.tr == t);
	}
	
	public void RemoveMarker(Transform t) {
		RadarMarker marker = markers.Find(m => m.tr == t);
		
		if (marker != null) {
			Destroy(marker.marker.gameObject);
			markers.Remove(marker);
		}
	}
	
	public void ShowMarker(Transform t) {
		RadarMarker marker = markers.Find(m => m.tr == t);
		
		if (marker != null) {
			if (!marker.marker.gameObject.activeSelf) {
				marker.marker.gameObject.SetActive(true);
			}
		}
	}
	
	public void HideMarker(Transform t) {
		RadarMarker marker = markers.Find(m => m.tr == t);
		
		if (marker != null) {
			if (marker.marker.gameObject.activeSelf) {
				marker.marker.gameObject.SetActive(false);
			}
		}
	}

	public void Show() {
		gameObject.SetActive(true);
	}
	
	public void Hide() {
		gameObject.SetActive(false);
	}
}
