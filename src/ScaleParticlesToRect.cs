/*
 * Sizes the emission shape of a particle system to its RectTransform every frame, in edit mode
 * too, so the effect follows layout changes in the editor.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class ScaleParticlesToRect : MonoBehaviour {

    [SerializeField]
    private RectTransform rectTrans;
    [SerializeField]
    private ParticleSystem particles;

    void Update() {

        // Missing references are filled from the same object, which the RequireComponent
        // attributes guarantee to have both components.
        if (rectTrans == null) {
            rectTrans = GetComponent<RectTransform>();
        }

        if (particles == null) {
            particles = GetComponent<ParticleSystem>();
        }

        if (rectTrans != null && particles != null) {

            // ShapeModule is a struct, but its setters write straight to the particle system, so
            // the changes below take effect without assigning it back.
            var shape = particles.shape;

            switch (shape.shapeType) {
                case ParticleSystemShapeType.Box:
                    shape.box = rectTrans.rect.size.ToVec3();
                    break;
                case ParticleSystemShapeType.Circle:
                    // Circle shapes fit inside the shorter side: a 200x100 rect gives a radius of
                    // 50. Shape types that have no case are left untouched.
                    shape.radius = rectTrans.rect.size.Min() / 2;
                    break;
                case ParticleSystemShapeType.CircleEdge:
                    shape.radius = rectTrans.rect.size.Min() / 2;
                    break;
                case ParticleSystemShapeType.SingleSidedEdge:
                    shape.radius = rectTrans.rect.size.x / 2;
                    break;
                default:
                    break;
            }

        }

    }
}
