using System;
using UnityEngine;

/// <summary>
/// The parental gate's view: shows a multiplication for an adult to answer. Whoever shows the
/// view (the UI, or a test) passes the answer to Answer; Escape dismisses it.
/// </summary>
public class ParentalGateView : MonoBehaviour
{
    ParentalGateService _service;
    int _rightAnswer;

    internal Action<MonoBehaviour> success;
    internal Action<MonoBehaviour> reject;

    /// <summary>
    /// The question shown, e.g. "7 × 8 = ?".
    /// </summary>
    public string question { get; private set; }

    internal void Init(ParentalGateService service, Action<MonoBehaviour> success, Action<MonoBehaviour> reject)
    {
        _service = service;
        this.success = success;
        this.reject = reject;
        int a = UnityEngine.Random.Range(2, 10), b = UnityEngine.Random.Range(2, 10);
        _rightAnswer = a * b;
        question = a + " × " + b + " = ?";
    }

    /// <summary>
    /// The adult's answer: the right one passes the gate, any other rejects.
    /// </summary>
    public void Answer(int answer)
    {
        _service.Close(this, answer == _rightAnswer);
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape)) _service.Close(this, false);
    }

    /// <summary>
    /// Destroyed while open (e.g. by a scene load): dismissed.
    /// </summary>
    void OnDestroy()
    {
        _service.Close(this, false);
    }
}
