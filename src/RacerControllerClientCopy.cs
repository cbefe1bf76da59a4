/*
 * Declares an empty RacerController subclass that adds no behaviour.
 */
using DG.Tweening;

using UnityEngine;

public class RacerControllerClientCopy : RacerController
{
}
