/*
 * Holds an information entry's number, page URL and force flag, set by the constructor.
 */
using UnityEngine;

///<summary>
///インフォメーションのデータ
///</summary>
public class Info2 {
	public int gen_no ;
	public string html_url ;
	public bool is_force ;
	public Info2(int n, string u, bool f){        
		gen_no = n;
		html_url = u;
		is_force = f;
	}
}
