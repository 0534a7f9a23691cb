/*
 * Keeps a ring buffer of the last eight collision results, 1 for a minus-sign hit and 0 otherwise.
 * Difficulty is their sum plus one, from 1 to 9.
 */
using UnityEngine;
using System.Linq;

public class DifficultyAI : MonoBehaviour {

	public int playerSkillLevel=5;
	int[] skillLevelbuffer=new int[NumLevels]; //Possible range of difficulty levels
	
	const int NumLevels = 8;

	private int bufferIndex=0;

	// Use this for initialization
	void Start () {
	
		init ();
	}


	public void init()
	{
		// Starts with four zeros and four ones, giving level 5.
		skillLevelbuffer=new int[NumLevels];
		
		for(int i=0;i<skillLevelbuffer.Length;i++)
		{
			
			if(i<4)
			{
				
				skillLevelbuffer[i]=0;
				
			}
			
			else
			{
				skillLevelbuffer[i]=1;
			}
		}

	}


	public void playerCollission(float val,Sign sign)
	{
		if (sign == Sign.minus) {
			skillLevelbuffer[bufferIndex]=1;
				}
		else 
		{
			skillLevelbuffer[bufferIndex]=0;
		}
			
		
		bufferIndex++;

		// Wrapping makes each new result overwrite the oldest.
		if(bufferIndex==skillLevelbuffer.Length)
		{

			bufferIndex=0;
				}
	}


	public int getCurrentDificultyLevel()
	{
		
		playerSkillLevel = skillLevelbuffer.Sum () + 1;
		return playerSkillLevel;
	}
}
