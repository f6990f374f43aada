/*
 * Fills an information row with a date and message, and polls Clicker each frame to latch
 * isButtonDown once its continue button is chosen; nothing in this class resets it.
 */
using UnityEngine;
public class InformationCell : MonoBehaviour {
    
    public GameObject CellDate;
    public GameObject CellMessage;
    public GameObject CellButtonContinue;
    public bool isButtonDown;
    
	public void Set(string update_time,string message)
    {      
        CellDate.GetComponent<TextMesh>().text = update_time;
        CellMessage.GetComponent<TextMesh>().text = message;
    }
    
    void Update()
    {
        GameObject obj = Clicker.Get();
        if(obj == CellButtonContinue){
            isButtonDown = true;
        }
    }
    
}
