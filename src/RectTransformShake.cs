/*
 * Jitters a UI element around its starting anchored position. Create adds the component, and Init
 * records that start, hides the balloon of the ThemePackGridElement on the grandparent and stores
 * itself in that element's shake field. Update then keeps easing toward random nearby points.
 */
using UnityEngine;


public class RectTransformShake : MonoBehaviour
{

    private RectTransform rectTransform;

    private Vector2 initialPosition;
    private Vector2 targetPosition;

    private float intens;
    private float dist;
    private float time;

    private ThemePackGridElement gridElement;


    private void Init(float intensity,float distance) {

        rectTransform = GetComponent<RectTransform>();

        intens = intensity;
        dist = distance;

        initialPosition = rectTransform.anchoredPosition;
        targetPosition = initialPosition;

        // Requires the grandparent to carry a ThemePackGridElement, because HideBaloon is called
        // on the result.
        gridElement = rectTransform.parent.parent.GetComponent<ThemePackGridElement>();
        gridElement.HideBaloon();

        gridElement.shake = this;
    }

    private void Update() {

        // The chance of picking a new target each frame is intensity × 0.1, so intensity 1
        // retargets on about 10% of frames. Each offset is up to ±distance on each axis.
        if (Random.value < (intens * 0.1f)) {
            time = 0;
            targetPosition = initialPosition + new Vector2(Random.Range(-dist, dist), Random.Range(-dist, dist));
        }


        // The lerp factor is intensity × deltaTime: at intensity 1 and 60 fps the element closes
        // about 1.7% of the gap each frame.
        rectTransform.anchoredPosition = Vector2.Lerp(rectTransform.anchoredPosition, targetPosition, (intens * Time.deltaTime));
        time += Time.deltaTime;

    }

    public static RectTransformShake Create(RectTransform target, float intensity, float distance) {
        return Create(target.gameObject, intensity, distance);
    }

    public static RectTransformShake Create(GameObject target,float intensity, float distance) {
        RectTransformShake shake = null;
        if (target != null) {

            shake = target.AddComponent<RectTransformShake>();

            shake.Init(intensity, distance);
        }
        return shake;
    }


}
