using System;
using System.Collections;
using UnityEngine;

//Proposito: Interpolaciones simples que se ejecutan como corrutinas
public static class BramerexTweener
{
    //---- Llama a onValue en cada cuadro con el valor interpolado y termina exactamente en "to"
    public static IEnumerator LerpVector( float seconds, Vector3 from, Vector3 to, Action<Vector3> onValue )
    {
        float t = 0;
        while ( t < 1 )
        {
            onValue( Vector3.Lerp( from, to, t ) );
            yield return null;
            t += Time.deltaTime / seconds;
        }
        onValue( to );
    }
}
