/*
 * Writes each comma-separated count to the summon stone table at the same position, skipping
 * missing tables, then refreshes the summon window. int.Parse throws on a non-numeric entry.
 */
using UnityEngine;

public class SummonStoneManager : MonoBehaviour 
{	
	public SummonStoneManager()
	{
	}

	public void LoadStatString(string _ServerStatString)
	{		
		string[] List = _ServerStatString.Split(',');
		for( int i = 0; i < List.Length ; ++i )
		{			
			SummonStoneTable pDataTable = Main.m_GameTableManager.Find_SUT_Table( i );
			if( pDataTable != null )
			{
				pDataTable.m_CurCnt = int.Parse( List[i] );
			}
		}

		Main.m_SummonWindowManager.UpdateWindow();
	}	
}
