/*
 * Sealed subclass of Gradient that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;



    public sealed class _ShareGradientScoreText : Gradient
{ }
