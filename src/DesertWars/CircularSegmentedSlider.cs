/*
 * Builds a ring of segment images from a template and lights the first part of it to show
 * progress. Each call to CreateSlider rotates every copy of the template by an equal step and
 * colors the first ceil(progress × segment count) white and the rest gray. Earlier segments are
 * removed before the new ones are built, so the method can be called again to redraw.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
    public class CircularSegmentedSlider : MonoBehaviour
    {
        [SerializeField] private Image _segmentImage;
        [SerializeField] private int _totalSegments;
        [SerializeField] private Transform _segmentsContainer;

        private Image[] _segments;

        public void CreateSlider(float progress)
        {

            // Children are destroyed from last to first so the indices still to be visited do not
            // shift. DestroyImmediate removes them at once, so they are gone before the new
            // segments are added.
            for (int i = _segmentsContainer.childCount - 1; i >= 0; i--)
            {
                if (_segmentsContainer.GetChild(i) != null)
                {
                    DestroyImmediate(_segmentsContainer.GetChild(i).gameObject);
                }
            }

            _segments = new Image[_totalSegments];
            // Integer division gives each step's angle, for example 360 / 12 = 30 degrees, or 51
            // degrees for 7 segments.
            int stepSize = 360 / _totalSegments;
            int stepPos = 0;

            // Progress 0.5 with 12 segments gives 0.5 * 12 = 6 lit segments.
            int last = Mathf.CeilToInt(progress * _totalSegments);

            // The template is made active so that its clones start active, and it is hidden again
            // once the ring is built.
            _segmentImage.gameObject.SetActive(true);
            
            for (int i = 0; i < _segments.Length; i++)
            {
                _segments[i] = Instantiate(_segmentImage, _segmentsContainer);
                _segments[i].name = "segment " + i;
                // A pivot x of -0.5 puts the pivot half a width left of the image, so each
                // rotation swings the segment around that point and the copies form a ring.
                _segments[i].rectTransform.pivot = new Vector2(-0.5f, 0.5f);
                _segments[i].rectTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, stepPos));
                _segments[i].color = Color.gray;
                stepPos += stepSize;
            }

            // The loop also stops at the array length, so a progress above 1 cannot index past the
            // last segment.
            for (int j = 0; j < _segments.Length && j < last; j++)
            {
                _segments[j].color = Color.white;
            }
            
            _segmentImage.gameObject.SetActive(false);
        }
    }
}
