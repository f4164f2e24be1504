/*
 * Describes the track as a polyline. InitRunningConfg must run before GetPoint or FailurePoint are
 * used. GetPoint turns a ball index into a distance, clamps it to the track and interpolates
 * within the segment that holds that distance.
 */
using UnityEngine;

/// <summary>
/// 地图配置：路径点连成的轨道。GetPoint(i) 为沿轨道第 i 个球宽处的位置（两端截断），FailurePoint 为轨道长度（球宽数）
/// </summary>
public class MapConfig : ScriptableObject
{
    public float m_fBallWidth = 0.5f;

    public Vector3[] m_kPathPoints;

    public Vector3 FirePoint;

    // 每个路径点到起点的长度
    private float[] m_kLengths;

    public float FailurePoint { get; private set; }

    public Vector3 EndPoint
    {
        get { return m_kPathPoints[m_kPathPoints.Length - 1]; }
    }

    public void InitRunningConfg()
    {
        m_kLengths = new float[m_kPathPoints.Length];
        for (int i = 1; i < m_kPathPoints.Length; i++)
        {
            m_kLengths[i] = m_kLengths[i - 1] + Vector3.Distance(m_kPathPoints[i - 1], m_kPathPoints[i]);
        }
        // Track length divided by ball width, so the value counts how many balls fit along the
        // track.
        FailurePoint = m_kLengths[m_kLengths.Length - 1] / m_fBallWidth;
    }

    public Vector3 GetPoint(float _index)
    {
        float length = Mathf.Clamp(_index * m_fBallWidth, 0, m_kLengths[m_kLengths.Length - 1]);
        int i = 1;
        while (i < m_kLengths.Length - 1 && m_kLengths[i] < length)
        {
            i++;
        }
        float segment = m_kLengths[i] - m_kLengths[i - 1];
        // Example: points (0,0), (2,0), (2,2) with width 0.5 give lengths 0, 2, 4. Index 6 gives
        // length 3, which lands in the segment from 2 to 4 with t 0.5, so the result is (2,1).
        return Vector3.Lerp(m_kPathPoints[i - 1], m_kPathPoints[i], segment > 0 ? (length - m_kLengths[i - 1]) / segment : 0);
    }
}
