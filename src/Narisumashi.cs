/*
 * Declares one static method, Suru, with an empty body.
 */
using UnityEngine;

public class Narisumashi {
    public static void Suru() {
    }
}
