/*
 * Moves the object each frame on a looping path around its parent's origin and pulses its scale
 * evenly on all axes. Start draws the path size, path speed, pulse amplitude and pulse speed at
 * random and keeps the starting x scale as the base. Both motions are computed from Time.time, so
 * they need no state between frames.
 */
using UnityEngine;

namespace Assets.Scripts.Lornetra
{
	public class CircleMovement : MonoBehaviour 
	{
		float _xTemp;
		float _yTemp;
		float _zTemp;

		Vector3 _scale = new Vector3(0f, 0f, 0f);

		float _circleSpeed;
		float _circleSize;

		float _amplitude;
		float _xScaleParam;
		float _scaleSpeed;

		bool _randChance;

		void Start () 
		{
			_xScaleParam = transform.localScale.x;
			_circleSize = Random.Range(400f, 500f);
			_circleSpeed = Random.Range(0.6f, 1.3f);
			_amplitude = Random.Range(0.02f, 0.04f);
			_scaleSpeed = Random.Range(1f, 2f);
			// Random.value lies in [0,1], so roughly one object in five gets true and runs the
			// mirrored path.
			_randChance = Random.value > 0.8f;

		}
		
		void Update () 
		{
			ChangeScale();
			Movement();
		}

		void Movement()
		{
			if(_randChance)
			{
				// x moves 2.5 times slower and reaches 2.5 times less than y: with size 450, x
				// spans ±180 and y spans ±450. _zTemp is not assigned, so z stays 0.
				_xTemp = Mathf.Sin (Time.time * _circleSpeed / 2.5f) * _circleSize / 2.5f;
				_yTemp = -Mathf.Cos (Time.time * _circleSpeed) * _circleSize;
			}
			else
			{
				_xTemp = -Mathf.Sin (Time.time * _circleSpeed / 2.5f) * _circleSize / 2.5f;
				_yTemp = Mathf.Cos (Time.time * _circleSpeed) * _circleSize;
			}
			transform.localPosition = new Vector3(_xTemp, _yTemp, _zTemp);
		}

		void ChangeScale()
		{
			for(int i = 0; i < 3; i++)
			{
				// All three axes get the same value, the base x scale plus or minus the amplitude;
				// a base of 1 with amplitude 0.03 swings between 0.97 and 1.03.
				_scale [i] = _amplitude * Mathf.Sin(Time.time * _scaleSpeed) + _xScaleParam;
			}
			transform.localScale = _scale;
		}
	}
}
