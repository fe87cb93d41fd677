using UnityEngine;
using LorvaTor.Injection;

public class InjectorTest : MonoBehaviour {

  [Inject]
  private int myInt;

  [Inject]
  private string myString;

  [Inject("myString2")]
  private string myString2;

  [Inject]
  private string myString3;

  [Inject("myString4")]
  private string myString4;

  private void Start() {
    Injector.Bind(666);                        // No identifier inject in int
    Injector.Bind("superstring");              // No identifier inject in string
    Injector.Bind("superstring222", "myString2"); // With identifier inject in string

    Injector.Inject(this);

    Debug.Log(myInt);
    Debug.Log(myString);
    Debug.Log(myString2);
    Debug.Log(myString3);
    Debug.Log(myString4);
  }

  private void Update() {
  }
}
