/*
 * The model types that the Conversation page's static state holds. The page has no method yet and
 * no line reads a member of them, so they are empty.
 */
namespace DouYin.Model
{
    public class DictionaryConversationModel
    {
    }

    public class ConversationModel
    {
    }
}

namespace 抖帮手.Model.Shop.Message
{
    public class NewPromotionModel
    {
    }

    public class InvitePromotion
    {
    }
}

namespace 抖帮手.Model.Images
{
    public class ImageConfig
    {
    }

    public class CommitUploadInnerModel
    {
    }
}
