/*
 * Moves a UFO across the player's lane. It appears 15 units ahead in +x and half a unit up, then
 * flies toward -x at 13 units per second while spinning its child. While it is more than 3 units
 * ahead, it pulls the camera target back toward the player. Passing within 0.5 in x of a visible
 * player model removes the shield and hides the model.
 */
using CrossyRoad;
using UnityEngine;

public class UFO : MonoBehaviour
{
    public const float cFlyingSpeed = 13f;
    public const float cSpinningSpeed = 150f;
    public CrossyRoad.Player player;
    public Transform spinTr;

    void OnEnable()
    {
        AudioManager.Instance.PlayUFOFlying();
        this.transform.position = player.transform.position + Vector3.right * 15f + Vector3.up * 0.5f;
    }

    // Update is called once per frame
    void Update()
    {
        this.transform.Translate(Vector3.left * cFlyingSpeed * Time.deltaTime);
        spinTr.localEulerAngles += Vector3.up * cSpinningSpeed * Time.deltaTime;

        if (player.camTarget.localPosition.x > player.transform.localPosition.x + 3f)
        {
            // Moves the camera target back at 15 units per second until it is within 3 units of
            // the player.
            player.camTarget.localPosition -= Vector3.right * 15f * Time.deltaTime;
        }

        if (player.modelObjs[player.currentAnimal].activeSelf)
        {
            // This check applies only while the model is active, so hiding it ensures the shield
            // is removed once.
            if (Mathf.Abs(this.transform.position.x - player.transform.position.x) <= 0.5f)
            {
                player.RemoveShield();
                player.modelObjs[player.currentAnimal].SetActive(false);
            }
        }
    }
}
