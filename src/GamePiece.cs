/*
 * Drives the visuals of one game piece. On Start it sorts the grandchildren under its first child
 * into cutout masks, inner backgrounds, blocks and borders by tag, collects any particle systems,
 * shows the selecting look and recenters itself. Callers then switch it to the placing look, where
 * SetInvalid and SetValid turn borders and backgrounds red or green. Rotations are queued,
 * animated one at a time on the first child, and each finished turn is passed to the PieceRep on
 * the same object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePiece : MonoBehaviour
{
    Color SelectionColor = Color.white;
    Color PlacingColor = Color.white;

    Color InvalidBorderColor = Color.red;
    Color ValidBorderColor = new Color(0.05f, 0.9f, 0.15f);
    /// <summary>
    /// The placing background shown while a spot is invalid; it uses PlacingAlpha so it matches the
    /// transparency PlacingColor gets in Start.
    /// </summary>
    Color InvalidPlacingColor = new Color(0.4f, 0, 0, PlacingAlpha);

    float AlphaAdjustment = 1;
    const float PlacingAlpha = .38f;

    List<Transform> CutoutMasks = new List<Transform>();
    List<Transform> InnerBGs = new List<Transform>();
    List<Transform> Borders = new List<Transform>();
    List<Transform> Blocks = new List<Transform>();
    List<ParticleSystem> Particles = new List<ParticleSystem>();

    Color CurrentBorderColor;
    Color CurrentPlacingColor;

    bool FlashOnceActive = false;

    void Start() {

        UNUSED.VAR(AlphaAdjustment);

        PlacingColor.a = PlacingAlpha;

        // Only two levels are walked: children of the first child, then their children. An object
        // with a particle system can also land in one of the tag lists.
        foreach (Transform tfm in transform.GetChild(0)) {
            foreach (Transform t in tfm) {

                ParticleSystem particles = t.GetComponent<ParticleSystem>();
                if (particles != null)
                    Particles.Add(particles);

                if (t.tag == "PieceCutoutMask") {
                    CutoutMasks.Add(t);
                } else if (t.tag == "PieceInnerBG") {
                    InnerBGs.Add(t);
                } else if (t.tag == "PieceBlock") {
                    Blocks.Add(t);
                } else if (t.tag == "PieceBorder") {
                    Borders.Add(t);
                }
            }
        }
        // This must run after the lists are filled, since every state change works through them.
        EnterSelectingState();

        CenterPiece();
    }

    Vector3 Offset;
    /// <summary>
    /// Reference point for CenterPiece; it stays at the origin unless SetParentPos is called first,
    /// including before the call at the end of Start.
    /// </summary>
    Vector3 ParentPos;

    public void SetParentPos(Vector3 parentPos) {
        ParentPos = parentPos;
    }

    /// <summary>
    /// Shifts the piece so the bounding box of its blocks, measured in x and z from ParentPos, is
    /// centred on it. Despite their names, lastUpdist and lastLeftDist end as the largest z and x
    /// offsets, and lastDownDist and lastRightDist as the smallest. Example: blocks at x offsets 0,
    /// 1 and 2 give (2 + 0) / 2 = 1, so the piece moves 1 toward −x. With no blocks both midpoints
    /// are 0 and nothing moves.
    /// </summary>
    public void CenterPiece() {
        Vector3 parentPos = ParentPos;
        float lastUpdist = -100;
        float lastDownDist = 100;
        float lastRightDist = 100;
        float lastLeftDist = -100;
        Vector3 newOffset = new Vector3(0, 0, 0);
        foreach (var block in Blocks) {
            Vector3 diff = block.position - parentPos;
            if (lastUpdist < diff.z) {
                lastUpdist = diff.z;
            }
            if (lastDownDist > diff.z) {
                lastDownDist = diff.z;
            }

            if (lastLeftDist < diff.x) {
                lastLeftDist = diff.x;
            }
            if (lastRightDist > diff.x) {
                lastRightDist = diff.x;
            }
        }
        newOffset.z = (lastUpdist + lastDownDist) / 2;
        newOffset.x = (lastLeftDist + lastRightDist) / 2;
        transform.position -= newOffset;
    }

    public void SelectionFlashOnceAnim(float dur, Color color) {
        // Ignored while a flash runs, so a second flash cannot record half-faded colours as the
        // ones to restore.
        if (FlashOnceActive) return;
        StartCoroutine(FlashOnce(dur));
    }

    public void SetInvalid() {
        // Colours change only on a switch from valid to invalid, and SetValid mirrors this. Both
        // rely on Valid matching what is on screen, which EnterPlacingState sets up.
        if (!Valid)
            return;

        Valid = false;
        foreach (var t in Borders) {
            SpriteRenderer border = t.GetComponent<SpriteRenderer>();
            border.color = InvalidBorderColor;
        }
        foreach (var t in InnerBGs) {
            SpriteRenderer bg = t.GetComponent<SpriteRenderer>();
            bg.color = InvalidPlacingColor;
        }
    }

    public void SetValid() {
        if (Valid)
            return;

        Valid = true;
        foreach (var t in Borders) {
            SpriteRenderer border = t.GetComponent<SpriteRenderer>();
            border.color = ValidBorderColor;
        }
        foreach (var t in InnerBGs) {
            SpriteRenderer bg = t.GetComponent<SpriteRenderer>();
            bg.color = PlacingColor;
        }
    }

    IEnumerator FlashOnce(float dur) {
        FlashOnceActive = true;
        // Start colours are stored in the order of Blocks, and the second loop walks the same list
        // so each sprite gets its own colour back.
        Color[] startColor = new Color[Blocks.Count];
        int c = 0;
        foreach (var t in Blocks) {
            SpriteRenderer sprite = t.GetComponent<SpriteRenderer>();
            startColor[c++] = sprite.color;
            Color newColor = sprite.color;
            newColor.a = 0;
            StartCoroutine(Tween.Color(sprite, newColor, dur, Easing.QuadInOut));
        }
        // The fades are started without waiting on them; waiting dur here lets them run before the
        // reverse ones begin.
        yield return new WaitForSeconds(dur);
        c = 0;
        foreach (var t in Blocks) {
            SpriteRenderer sprite = t.GetComponent<SpriteRenderer>();
            StartCoroutine(Tween.Color(sprite, startColor[c++], dur, Easing.QuadInOut));
        }

        yield return new WaitForSeconds(dur);
        yield return null;
        FlashOnceActive = false;
    }

    public bool Hidden = false;
    /// <summary>
    /// Turns off every tracked sprite renderer but leaves the particle systems as they are.
    /// </summary>
    public void Hide() {
        Hidden = true;
        foreach (var t in CutoutMasks) {
            SpriteRenderer cutout = t.GetComponent<SpriteRenderer>();
            cutout.enabled = false;
        }
        foreach (var t in Blocks) {
            SpriteRenderer block = t.GetComponent<SpriteRenderer>();
            block.enabled = false;
        }
        foreach (var t in InnerBGs) {
            SpriteRenderer bg = t.GetComponent<SpriteRenderer>();
            bg.enabled = false;
        }
        foreach (var t in Borders) {
            SpriteRenderer border = t.GetComponent<SpriteRenderer>();
            border.enabled = false;
        }
    }

    public Vector3[] GetPositions() {
        Vector3[] positions = new Vector3[Blocks.Count];
        int c = 0;
        foreach (var t in Blocks) {
            positions[c++] = t.transform.position;
        }
        return positions;
    }

    /// <summary>
    /// Shows the blocks in SelectionColor along with the borders, and hides the masks and inner
    /// backgrounds. Border colours keep whatever the last state gave them.
    /// </summary>
    public void EnterSelectingState() {
        foreach (var t in CutoutMasks) {
            SpriteRenderer cutout = t.GetComponent<SpriteRenderer>();
            cutout.enabled = false;
        }
        foreach (var t in Blocks) {
            SpriteRenderer block = t.GetComponent<SpriteRenderer>();
            block.color = SelectionColor;
            block.enabled = true;
        }
        foreach (var t in InnerBGs) {
            SpriteRenderer bg = t.GetComponent<SpriteRenderer>();
            bg.enabled = false;
        }
        foreach (var t in Borders) {
            SpriteRenderer border = t.GetComponent<SpriteRenderer>();
            border.enabled = true;
        }
    }

    public void EnterPlacingState(Color particleColor) {
        // Resets the flag to match the valid colours applied below, so a later SetInvalid is not
        // skipped.
        Valid = true;

        foreach (var particle in Particles) {
            ParticleSystem.MainModule main = particle.main;
            main.startColor = particleColor;
            particle.Play();

        }

        foreach (var t in CutoutMasks) {
            SpriteRenderer cutout = t.GetComponent<SpriteRenderer>();

            cutout.enabled = false;
        }
        foreach (var t in Blocks) {
            SpriteRenderer block = t.GetComponent<SpriteRenderer>();
            block.enabled = false;
        }
        foreach (var t in InnerBGs) {
            SpriteRenderer bg = t.GetComponent<SpriteRenderer>();
            bg.color = PlacingColor;
            bg.enabled = true;
        }
        foreach (var t in Borders) {
            SpriteRenderer border = t.GetComponent<SpriteRenderer>();
            border.color = ValidBorderColor;
            border.enabled = true;
        }
    }

    public void TurnOffTrail() {
        foreach (var particle in Particles) {
            particle.Stop();
        }
    }

    /// <summary>
    /// Rounds x and y of a local position to grid indices and ignores z. Mathf.RoundToInt sends
    /// halves to the even integer, so (1.4, 2.5) gives (1, 2).
    /// </summary>
    public Int2 IndexFromLocalPos(Vector3 pos) {
        Int2 index = new Int2(0, 0);
        index.X = Mathf.RoundToInt(pos.x);
        index.Y = Mathf.RoundToInt(pos.y);
        return index;
    }

    bool Valid = true;

    /// <summary>
    /// Dir is 1 if +90 deg, -1 for -90 deg
    /// </summary>
    public void RotatePiece(int dir = 1) {

        // At most two turns may wait in the queue, and further requests are dropped. A new
        // animation starts only when none is running, since a running one keeps dequeuing until
        // the queue is empty.
        if (RotationQueue.Count > 1) return;
        RotationQueue.Enqueue(dir);
        if (!Rotating)
            StartCoroutine(RotatePieceAnim());
    }

    public bool IsRotating() {
        return Rotating;
    }

    bool Rotating = false;

    Queue<int> RotationQueue = new Queue<int>();

    public PieceRep GetPR() {
        PieceRep pr = gameObject.GetComponent<PieceRep>();
        if (pr != null) {
            return pr;
        } else {
            return null;
        }
    }

    IEnumerator RotatePieceAnim() {
        while (RotationQueue.Count > 0) {
            int dir = RotationQueue.Dequeue();
            // The loop reaches the next Dequeue without yielding, so Rotating is false only within
            // that same frame and RotatePiece cannot start a second animation while turns remain.
            Rotating = true;

            float rotationRate = 0.1f;
            yield return StartCoroutine(Tween.Rotate2D(transform.GetChild(0), 90 * dir, rotationRate));

            // The visual turn finishes before the PieceRep is told of it. A positive dir gives one
            // clockwise step, a negative one a counterwise step, and 0 changes nothing.
            if (dir > 0) {
                GetPR().Rotate(1, RotDir.Clockwise);
            } else if (dir < 0) {
                GetPR().Rotate(1, RotDir.Counterwise);
            }
            Rotating = false;
        }
    }
}
