/// <summary>
/// levelValue is indexed by ability level, with level 0 first.
/// </summary>
public class AbilityValue
{
	public string Id;
	public string infoId;
	public float[] levelValue;
}

public class AbilityInfo
{
	public string Id; //Id
	public string nameId; // 능력치 이름 Id
	public int code; // 능력치 코드. 이름변경 금지(서버와 연동)
	public int groupId; // 공유 능력치
	public int probability; // 비공유능력치 중 해당 능력치가 나올 확률
	public string iconName; // 아틀라스 : MiddleGame_element_atlas 에 있는 스프라이트 명
	public string expId; // 능력치 설명 Id
	public string valueExpId; // 능력치 단위설명 ex) %,초,개수
}

public class ObjectInfo
{
	/// <summary>
	/// 캐릭터 정보Id정의.
	/// </summary>
	public string Id;
	public string nameId; // 캐릭 이름 Id
	public int group; // 캐릭 그룹 (화신,타림,{결방})
	/// <summary>
	/// Each Id becomes an innate row in ObjectAbility, in this order.
	/// </summary>
	public string[] InnateAbility; // 캐릭 능력치 초기값
	/// <summary>
	/// The order here sets the public row index, such as PetAI.Ability.Value.
	/// </summary>
	public string[] PublicAbility; // 캐릭 회득형 능력치
}

public class CCharacterInfo : ObjectInfo
{
	public string modelName;
}

public class WeaponInfo : ObjectInfo
{
	public string modelName; //무기 모델
	public string aniControllerName; // 무기의 애니메이션 컨트롤러
}

public class PetInfo : ObjectInfo
{
}

public class SkillInfo : ObjectInfo
{
	public string modelName;
	public float coolTime;
}
