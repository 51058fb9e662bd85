using UnityEngine;
using UnityEngine.UI;

public class BlackMarketDropsDlg_Controls : MonoBehaviour {
	
	public	Button	m_btnClose;
	public	Text	m_lblHeader;			// [help] 드롭 매달
	public	Text	m_lblAdditionalDrops;	// [help] 추가 드롭정보 화살표
	public	GameObject	m_goCharacterTemplate;
	public	GameObject	m_goDropHardCurrency;// 프리미엄 화폐
	public	GameObject	m_goDropSoftCurrency;// 기본 화폐
	public	GameObject	m_goDropResource1;	// 철재
	public	GameObject	m_goDropResource2;	// 석재
	public	GameObject	m_goDropResource3;	// 원석
	public	GameObject	m_goDropResource4;	// 세포융합도구
	public	GameObject	m_goDropResource5;	// 육신융합도구
	public	GameObject	m_goDropEnergyPVE;	// 모험 에너지
	public	GameObject	m_goDropEnergyPVP;	// 대결 에너지
	public	GameObject	m_goDropSerum;		// 혈청
	public	GameObject	m_goDropEnhancement;// 승급수단
	public	GameObject	m_goDropGear;		// 합성 재료
	public	GameObject	m_goDropBattleTicket;	// 전투 티켓(친선 리그)
	public	GameObject	m_goDropPatch;		// 패치
	public	GameObject	m_goDropPawnCoin;	// 용병 전투 코인
	public	GameObject	m_goDropRaidCoin;	// 정예 토벌전 코인

	void Start()
	{
	}

	void Update()
	{
	}
}
