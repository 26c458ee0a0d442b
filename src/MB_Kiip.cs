using UnityEngine ;


public class MB_Kiip : MonoBehaviour
{
	public string		m_prefixName = "" ;
	public string		m_iPhoneAppKey = "" ;
	public string		m_iPhoneAppPass = "" ;
	public string		m_androidAppKey = "" ;
	public string		m_androidAppPass = "" ;
	
	public void	Start()
	{
#if UNITY_ANDROID
		KiipBindingAndroid.init( m_androidAppKey, m_androidAppPass ) ;
		KiipBindingAndroid.startSession() ;
#endif
	}

	public void	Unlock( int index )
	{
#if UNITY_ANDROID
		KiipBindingAndroid.unlockAchievement( m_prefixName + index ) ;
#endif
	}
}
