/*
 * Holds three UI Text references for one ranking row's rank, name and score.
 */
using UnityEngine;
using UnityEngine.UI;

public class rankItems : MonoBehaviour{

    public Text T_rank;
    public Text T_name;
    public Text T_score;
}
