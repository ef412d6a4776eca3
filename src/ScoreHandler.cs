using TMPro;
using UnityEngine;

//Proposito: Guarda el puntaje de la partida y lo muestra en pantalla
public class ScoreHandler : MonoBehaviour
{
    public static ScoreHandler instance;

    public TextMeshPro scoreText;
    public int score;

    private void Awake( )
    {
        instance = this;
    }

    public void increaseScore( int points )
    {
        SetScore( score + points );
    }

    public void SetScore( int newScore )
    {
        score = newScore;
        scoreText.text = score.ToString( );
    }
}
