/*
 * Loads or unloads an additive scene when a chosen collider leaves this trigger, depending on
 * which way that collider is heading relative to the sensor's forward. The heading comes from the
 * activator's rigidbody velocity, or from its transform forward when there is no rigidbody or it
 * is still. A positive dot product starts a coroutine that loads the scene with activation held
 * back and shows fill progress. A negative one starts an unload. The load and unload handlers
 * refresh the cached Scene and remove both subscriptions.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ProceduralWorldSensor : MonoBehaviour {
		public Collider coll;
		public string additiveSceneName;
		public Text loadingText;
		public Image loadingImage;
		public bool ignoreY = true;
		public Collider activatorCollider;
		public Transform activatorTransform;
		public Rigidbody activatorRigidbody;
		private Scene scene;
		private AsyncOperation asyncOperation;
		private Coroutine loadSceneCoroutine;
	
		private void Start() {
				// The trigger setting is forced so that OnTriggerExit fires for the activator.
				coll.isTrigger = true;

				// The cached Scene is what isLoaded is checked against; the load and unload
				// handlers replace it.
				scene = SceneManager.GetSceneByName(additiveSceneName);

				ActivateUI(false);
		}

		private void OnTriggerExit(Collider other) {
				if (other != activatorCollider)
						return;

				Vector3 sensorForward = transform.forward;
				Vector3 diretionNormalized;
				// dot stays 0 when neither direction source is available, and exactly 0 also means
				// a perpendicular heading; in both cases nothing is loaded or unloaded.
				float dot = 0;
				bool hasDirection = false;

				if (activatorRigidbody != null)
				{
						Vector3 velocity = activatorRigidbody.velocity;
						if (velocity.sqrMagnitude > 0.0f) {
								diretionNormalized = activatorRigidbody.velocity.normalized;

								if (ignoreY)
								{
										dot = Vector3.Dot(diretionNormalized.YZero(), sensorForward.YZero());
								}
								else {
										dot = Vector3.Dot(diretionNormalized, sensorForward);
								}

								hasDirection = true;
						}
				}

				// Fallback when there is no rigidbody or its velocity is zero: with velocity
				// (0,0,0), sqrMagnitude is 0, so the transform's forward is used instead.
				if (!hasDirection && activatorTransform != null)
				{
						diretionNormalized = activatorTransform.forward;
						if (ignoreY)
						{
								dot = Vector3.Dot(diretionNormalized.YZero(), sensorForward.YZero());
						}
						else
						{
								dot = Vector3.Dot(diretionNormalized, sensorForward);
						}
				}

				if (dot > 0) {
						// The coroutine check stops a second exit from starting another load while
						// one is still running.
						if (!scene.isLoaded && loadSceneCoroutine == null) {
								loadSceneCoroutine = StartCoroutine(LoadSceneAsync());
						}
				}
				else if (dot < 0)
				{
						if (scene.isLoaded)
						{
								// The subscription comes before the unload starts so that the
								// handler sees it complete.
								SceneManager.sceneUnloaded += OnSceneUnloaded;
								asyncOperation = SceneManager.UnloadSceneAsync(additiveSceneName);
						}
				}
		}

		private IEnumerator LoadSceneAsync() {
				SceneManager.sceneLoaded += OnSceneLoaded;
				
				asyncOperation = SceneManager.LoadSceneAsync(additiveSceneName, LoadSceneMode.Additive);
				// With activation held back, Unity's load progress stops at 0.9, which is why the
				// loop waits for 0.9 and then shows a full bar.
				asyncOperation.allowSceneActivation = false;

				ActivateUI(true);
				yield return null;

				while (asyncOperation.progress < 0.9f) {
						UpdateLoadingProgress(asyncOperation.progress);
						yield return null;
				}
				UpdateLoadingProgress(1);				
				
				// Activation is allowed only after the bar reaches 1. One frame later the UI is
				// hidden and the coroutine field is cleared so a new load can start.
				asyncOperation.allowSceneActivation = true;
				yield return null;

				ActivateUI(false);

				loadSceneCoroutine = null;
		}

		private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
				// The parameter shadows the field; only events for the configured scene name are
				// handled.
				if (scene.name == additiveSceneName)
				{
						// Both subscriptions are removed whichever event arrives, so stale
						// handlers from an earlier unload or load are dropped too.
						SceneManager.sceneLoaded -= OnSceneLoaded;
						SceneManager.sceneUnloaded -= OnSceneUnloaded;

						asyncOperation = null;
						this.scene = scene;
				}
		}

		private void OnSceneUnloaded(Scene scene) {
				if (scene.name == additiveSceneName)
				{
						SceneManager.sceneLoaded -= OnSceneLoaded;
						SceneManager.sceneUnloaded -= OnSceneUnloaded;

						asyncOperation = null;
						// Storing the unloaded scene makes isLoaded read false, so the next
						// forward exit can load it again.
						this.scene = scene;
				}
		}

		private void ActivateUI(bool value) {
				if (loadingText != null) {
						loadingText.Activate(value);
				}

				if (loadingImage != null) {
						loadingImage.Activate(value);
						
						// Hiding the UI also resets the fill to 0 for the next load.
						if (!value) {
								UpdateLoadingProgress(0);
						}
				}
		}

		private void UpdateLoadingProgress(float progress) {
				if (loadingImage != null) {
						loadingImage.fillAmount = progress;
				}
		}
}
