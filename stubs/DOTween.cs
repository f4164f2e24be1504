// Stands in for the DOTween tweening library (DG.Tweening): DOMove moves a transform in a straight line over the
// given time, frame by frame, then runs OnComplete.
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        internal TweenCallback m_kOnComplete;

        public Tweener OnComplete(TweenCallback _action)
        {
            m_kOnComplete = _action;
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        private class TweenRunner : MonoBehaviour
        {
        }

        private static TweenRunner s_kRunner;

        public static Tweener DOMove(this Transform _target, Vector3 _endValue, float _duration)
        {
            if (s_kRunner == null) s_kRunner = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            var tween = new Tweener();
            s_kRunner.StartCoroutine(Move(tween, _target, _endValue, _duration));
            return tween;
        }

        private static IEnumerator Move(Tweener _tween, Transform _target, Vector3 _endValue, float _duration)
        {
            Vector3 start = _target.position;
            for (float t = 0; t < _duration;)
            {
                yield return null;
                t += Time.deltaTime;
                // Moves linearly over the duration; real DOTween eases DOMove with its default
                // OutQuad unless another ease is set.
                _target.position = Vector3.Lerp(start, _endValue, t / _duration);
            }
            _tween.m_kOnComplete?.Invoke();
        }
    }
}
