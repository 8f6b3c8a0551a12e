using UnityEngine;

/// <summary>
/// 弹道相关的静态方法
/// </summary>
public static class Ballistics
{
	/// <summary>
	/// 计算匀加速直线运动子弹到达目标的时间
	/// </summary>
	/// <param name="firePosition">子弹初始位置</param>
	/// <param name="targetPosition">目标当前位置</param>
	/// <param name="launchSpeed">子弹初速度</param>
	/// <param name="acceleration">子弹加速度</param>
	/// <returns>匀加速直线运动子弹到达目标的时间</returns>
	public static float CalculateLinearFlightTime(Vector3 firePosition, Vector3 targetPosition, float launchSpeed, float acceleration)
	{
		float magnitude = (targetPosition - firePosition).magnitude;
		// Solves d = v*t + a*t*t/2 for t. This form stays finite when a is 0.
		float num = Mathf.Sqrt(launchSpeed * launchSpeed + 2f * acceleration * magnitude);
		// With d=100, v=10, a=0 the root is 10, so t = 200/20 = 10. With a=2 the root is about
		// 22.36, so t is about 6.18.
		return 2f * magnitude / (launchSpeed + num);
	}

	/// <summary>
	/// 计算匀加速直线运动子弹打击目标的引导弹著点
	/// 这个方法的原理是通过计算子弹飞行时间,然后根据飞行时间*速度来计算得到目标位置
	/// 默认计算2层
	/// </summary>
	/// <param name="firePosition">子弹初始位置</param>
	/// <param name="targetPosition">目标当前位置</param>
	/// <param name="targetVelocity">目标速度</param>
	/// <param name="launchSpeed">子弹初速度</param>
	/// <param name="acceleration">子弹加速度</param>
	/// <param name="precision">计算精度</param>
	/// <returns>引导弹著点</returns>
	public static Vector3 CalculateLinearLeadingTargetPoint(Vector3 firePosition, Vector3 targetPosition, Vector3 targetVelocity, float launchSpeed, float acceleration, int precision = 2)
	{
		Vector3 vector;
		if (precision <= 0)
		{
			vector = targetPosition;
		}
		else
		{
			vector = targetPosition;
			// Each pass re-times the flight to the last predicted point. precision is the number
			// of passes, and 0 or less aims at the current position.
			for (int i = 0; i < precision; i++)
			{
				float num = Ballistics.CalculateLinearFlightTime(firePosition, vector, launchSpeed, acceleration);
				vector = targetPosition + targetVelocity * num;
			}
		}
		return vector;
	}
}
