/*
 * Draws strokes on surfaces in layer 12. A press on such a surface creates a new LineRenderer
 * child, and a coroutine appends one vertex per frame at the point under the pointer while the
 * button is held and the pointer is on such a surface. Every stroke is kept in linesDrawn, which
 * the delete methods use for undo and clear. Starting a stroke sets SpringGame's material
 * texture back to red.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace SpringSpell
{
    public class DrawLine : MonoBehaviour
    {
        public LineRenderer linePrefab;
        public List<GameObject> linesDrawn = new List<GameObject>();
        private LineRenderer currentLine;
        public Texture red;
        /// <summary>
        /// Counts the vertices; a new stroke starts with two identical points, so the first
        /// appended point makes three.
        /// </summary>
        private int lineVertexIndex = 2;
        public Camera ca;

        void Update()
        {
            // Only one stroke at a time: a new one can start only after the release clears
            // currentLine.
            if (currentLine == null && Input.GetMouseButton(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.gameObject.layer != 12)
                    {
                        return;
                    }
                    SpringGame.instance.m.mainTexture = red;
                    currentLine = Instantiate<LineRenderer>(linePrefab).GetComponent<LineRenderer>();
                    // Names follow the current count, so after an undo a new line can reuse an
                    // earlier name.
                    currentLine.name = "Line" + linesDrawn.Count;
                    currentLine.transform.parent = transform;

                    Vector3 mousePosition = hit.point;
                    currentLine.SetPosition(0, hit.point);
                    currentLine.SetPosition(1, hit.point);

                    lineVertexIndex = 2;

                    linesDrawn.Add(currentLine.gameObject);
                    StartCoroutine(DrawLines());

                }
            }

            if (currentLine != null && Input.GetMouseButtonUp(0))
            {
                currentLine = null;
            }
        }

        public void DeleteLastLine()
        {
            if (linesDrawn.Count > 0)
            {
                GameObject go = linesDrawn[linesDrawn.Count - 1];
                linesDrawn.RemoveAt(linesDrawn.Count - 1);
                Destroy(go);
            }
        }

        public void DeleteAllLine()
        {
            for (int i = 0; i < linesDrawn.Count; i++)
            {
                Destroy(linesDrawn[i]);
            }
            linesDrawn.Clear();

        }

        private IEnumerator DrawLines()
        {
            // Each held frame adds one vertex: after three frames the line has five.
            while (Input.GetMouseButton(0))
            {
                yield return new WaitForEndOfFrame();
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.gameObject.layer != 12)
                    {
                        continue;
                    }
                    if (currentLine != null)
                    {
                        Vector3 mousePosition = hit.point;
                        lineVertexIndex++;
                        // Each point is offset 0.1 along negative world z from the hit surface.
                        mousePosition.z -= 0.1f;
                        currentLine.SetVertexCount(lineVertexIndex);
                        currentLine.SetPosition(lineVertexIndex - 1, mousePosition);
                    }
                }
            }
        }
    }
}
