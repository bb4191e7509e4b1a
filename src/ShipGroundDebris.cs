/*
 * Snaps a debris piece onto the ground when it wakes. It raycasts down from above the piece and
 * tilts it to the surface normal. Unless the piece is the death sequence's central collision
 * object, it is also moved to the ground height plus its own vertical offset.
 */
using UnityEngine;

public class ShipGroundDebris : MonoBehaviour {
    const float m_groundTestDistance = 300.0f;
    const float m_groundTestOffsetY = 50.0f;

    void Awake() {
        //skip raycast for central collision objects
        bool debris_is_central = (gameObject == transform.parent.parent.GetComponent<ShipDeathSequence>().CentralCollisionObject);

        RaycastHit hit;
        Vector3 object_worldPosition = transform.position;
        Quaternion object_worldRotation = Quaternion.identity;

        object_worldPosition.y += m_groundTestOffsetY;
        // The ray starts 50 units above the piece and reaches 300, so it finds surfaces from 50
        // above to 250 below it; layer 0 is Unity's Default layer.
        bool ground_detected = Physics.Raycast(object_worldPosition, Vector3.down, out hit, m_groundTestDistance, LayerMask.GetMask("Obstacle") | (1 << 0)); //terrain + obstacle
        if (ground_detected) {
            object_worldPosition.y = Mathf.Max(0.0f, hit.point.y); //avoid going through terrain
            object_worldRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
        } else {
            object_worldPosition.y = 0.0f;
        }
        transform.rotation = object_worldRotation * transform.rotation;

        if (!debris_is_central) {
            Vector3 localDebrisOffset = transform.localPosition - transform.parent.localPosition;
            Vector3 boost_worldPosition = object_worldPosition;
            // For example, ground at y 2 and a local offset of 0.5 place the piece at 3.5, while x
            // and z stay where the piece was.
            boost_worldPosition.y += (localDebrisOffset.y + 1.0f);
            transform.position = boost_worldPosition;
        }
    }
}
