/*
 * A UnityEvent type whose listeners receive a single int argument.
 */
namespace App {
using UnityEngine;
using LorvaTor;

	public class CandyCreatedEvent : UnityEngine.Events.UnityEvent<int> {}

}
