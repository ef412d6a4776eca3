using System;
using System.Collections;
using UnityEngine;

//Proposito: Ejecuta varias corrutinas a la vez sobre un MonoBehaviour y espera a que terminen todas
public class CoroutineExecutor
{
    MonoBehaviour owner;
    int runningCoroutines;

    public CoroutineExecutor( MonoBehaviour owner )
    {
        this.owner = owner;
    }

    public void ExecuteCoroutines( IEnumerator[] coroutines )
    {
        foreach ( IEnumerator coroutine in coroutines )
        {
            runningCoroutines++;
            owner.StartCoroutine( ExecuteAndCount( coroutine ) );
        }
    }

    private IEnumerator ExecuteAndCount( IEnumerator coroutine )
    {
        yield return owner.StartCoroutine( coroutine );
        runningCoroutines--;
    }

    //---- Se usa con yield return; al terminar todas las corrutinas llama a onAllFinished
    public IEnumerator WaitForAllCoroutines( Action onAllFinished )
    {
        while ( runningCoroutines > 0 )
        {
            yield return null;
        }
        onAllFinished( );
    }
}
