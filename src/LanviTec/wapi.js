/* WAPI: the program's own functions over WPP (joined after the WPP script into chatTemplate.csv).
   A data function fills the array WPPHelper passes with one push of the whole result (WPPHelper polls its length). */
(function () {
  var wpp = window.WPP;
  var signature = '';
  var signatureEnabled = false;
  var originalSendTextMessage = wpp.chat.sendTextMessage;
  var originalSendFileMessage = wpp.chat.sendFileMessage;
  function toChatId(number) {
    number = String(number);
    return number.indexOf('@') < 0 ? number.replace(/\D/g, '') + '@c.us' : number;
  }
  function toNumber(wid) {
    return String(wid && wid._serialized || wid).replace('@c.us', '');
  }
  function inviteCode(link) {
    return String(link).split('?')[0].replace(/\/+$/, '').split('/').pop();
  }
  function fillOnce(resultArray, values) {
    if (!resultArray.length) resultArray.push.apply(resultArray, values);
  }
  function fillWith(resultArray, value) {
    return function () { fillOnce(resultArray, [value]); };
  }
  function exists(number) {
    return wpp.contact.queryExists(toChatId(number)).then(function (result) { return !!result; }, function () { return false; });
  }
  function toContactModel(contact) {
    return { number: toNumber(contact.id), name: contact.name };
  }
  // a list that may be empty: nothing is pushed then, and WPPHelper stops polling after a few seconds
  function fillList(resultArray, promise) {
    promise.then(function (items) {
      fillOnce(resultArray, items.map(toContactModel));
    }, fillWith(resultArray, null));
  }
  function withSignature(text) {
    return signatureEnabled && signature && text ? text + '\n\n' + signature : text;
  }
  // tagAll arrives as the text "True"/"False": mention every member of the group
  function mentionOptions(recipient, tagAll) {
    return String(tagAll) != 'True' ? Promise.resolve({}) : wpp.group.getParticipants(recipient).then(function (participants) {
      return { mentionedList: participants.map(function (participant) { return participant.id._serialized; }) };
    }, function () { return {}; });
  }
  function sendFile(recipient, data, caption, filename, extra, options) {
    options.type = 'auto-detect';
    options.caption = caption;
    options.filename = filename;
    if (extra) {
      options.buttons = extra.buttons;
      options.title = extra.title;
      options.footer = extra.footer;
    }
    return wpp.chat.sendFileMessage(recipient, data, options);
  }
  function sendText(recipient, text, options) {
    return wpp.chat.sendTextMessage(recipient, text, options);
  }
  function lastReceivedKey(chat) {
    return chat.lastReceivedKey || {};
  }
  var modes = {
    all: 'all', unread: 'unread', group: 'group', chat: 'personal',
    business: 'business', broadcast: 'broadcast', saved: 'contact', unsaved: 'non_contact'
  };
  var filters = {
    official: function (chat) {
      var contact = wpp.contact.get(chat.id);
      return chat.id.user == '0' || !!(contact && contact.verifiedLevel >= 2);
    },
    'awaiting-reply': function (chat) { return lastReceivedKey(chat).fromMe === true; },
    'needs-reply': function (chat) { return lastReceivedKey(chat).fromMe === false; }
  };

  // every text (and caption) sent while the signature is enabled carries it
  wpp.chat.sendTextMessage = function (recipient, text, options) {
    return originalSendTextMessage(recipient, withSignature(text), options);
  };
  wpp.chat.sendFileMessage = function (recipient, data, options) {
    if (options && options.caption) options.caption = withSignature(options.caption);
    return originalSendFileMessage(recipient, data, options);
  };

  window.WAPI = {
    isListReady: function (resultArray) {
      if (wpp.isReady && wpp.conn.isMainReady()) fillOnce(resultArray, [true]);
    },
    validateNumberInt: function (number, resultArray) {
      exists(number).then(function (found) { fillOnce(resultArray, [found]); });
    },
    checkNumberStatus3: function (number, resultArray) {
      exists(number).then(function (found) { fillOnce(resultArray, [{ id: toChatId(number), numberExists: found }]); });
    },
    checkNumberStatus4: function (numbers, resultArray) {
      Promise.all(numbers.map(function (number) {
        return exists(number).then(function (found) { return { id: toChatId(number), status: found }; });
      })).then(function (statuses) { fillOnce(resultArray, statuses); });
    },
    queryExistsCustom: function (number, resultArray) {
      wpp.contact.queryExists(toChatId(number)).then(function (result) {
        fillOnce(resultArray, [result ? result.wid.user : '']);
      }, fillWith(resultArray, ''));
    },
    findChatCustom: function (number, resultArray) {
      fillOnce(resultArray, [!!wpp.chat.get(toChatId(number))]);
    },
    getAllGroupsDetails: function (resultArray) {
      var myId = wpp.conn.getMyUserId()._serialized;
      wpp.group.getAllGroups().then(function (groups) {
        fillOnce(resultArray, groups.map(function (group) {
          var metadata = group.groupMetadata;
          var myParticipant = metadata.participants.filter(function (participant) {
            return participant.id._serialized == myId;
          })[0];
          var isAdmin = !!(myParticipant && myParticipant.isAdmin);
          return {
            GroupId: group.id._serialized,
            GroupName: group.name,
            ParticipantCount: metadata.participants.length,
            iAmMember: !!myParticipant,
            iAmAdmin: isAdmin,
            canSend: !!myParticipant && (!metadata.announce || isAdmin),
            LastMsgDate: group.t ? new Date(group.t * 1000).toISOString().slice(0, 16).replace('T', ' ') : ''
          };
        }));
      });
    },
    getAllGroupsCustom: function (resultArray) {
      var myId = wpp.conn.getMyUserId()._serialized;
      wpp.group.getAllGroups().then(function (groups) {
        fillOnce(resultArray, groups.map(function (group) {
          return {
            GroupId: group.id._serialized,
            GroupName: group.name,
            iAmAdmin: group.groupMetadata.participants.some(function (participant) {
              return participant.id._serialized == myId && participant.isAdmin;
            })
          };
        }));
      });
    },
    isGroupAdmin: function (groupId, number, resultArray) {
      wpp.group.getParticipants(groupId).then(function (participants) {
        fillOnce(resultArray, [participants.some(function (participant) {
          return toNumber(participant.id) == toNumber(number) && !!participant.isAdmin;
        })]);
      }, fillWith(resultArray, false));
    },
    getGroupMembes: function (groupId, resultArray) {
      wpp.group.getParticipants(groupId).then(function (participants) {
        fillOnce(resultArray, participants.map(function (participant) { return toNumber(participant.id); }));
      });
    },
    GetSpamPersentage: function (groupId, resultArray) {
      wpp.chat.getMessages(groupId, { count: -1 }).then(null, function () { return []; }).then(function (messages) {
        var linkedMessages = messages.filter(function (message) {
          return /(https?:\/\/|www\.)\S/i.test(message.body + ' ' + (message.caption || ''));
        });
        fillOnce(resultArray, [{ linkedMessages: linkedMessages.length, totalMessages: messages.length }]);
      });
    },
    getAllLabelsCustom: function (resultArray) {
      wpp.labels.getAllLabels().then(function (labels) {
        fillOnce(resultArray, labels.map(function (label) {
          return { id: label.id, name: label.name, color: label.hexColor, count: label.count };
        }));
      }, fillWith(resultArray, null));
    },
    getAllChatsByLabelCustom: function (labelName, resultArray) {
      wpp.labels.getAllLabels().then(function (labels) {
        var label = labels.filter(function (candidate) { return candidate.name == labelName; })[0];
        return label ? wpp.chat.list({ withLabels: [label.id] }) : [];
      }).then(function (chats) { fillOnce(resultArray, chats.map(toContactModel)); }, function () { });
    },
    getAllSavedContacts: function (resultArray) {
      fillList(resultArray, wpp.contact.list({ onlyMyContacts: true }));
    },
    getAllChatsCustom2: function (resultArray) {
      fillList(resultArray, wpp.chat.list());
    },
    getBusinessProfileDetails: function (number, resultArray) {
      wpp.contact.getBusinessProfile(toChatId(number)).then(null, function () { }).then(function (profile) {
        profile = profile || {};
        fillOnce(resultArray, [{
          id: toChatId(number),
          description: profile.description || '',
          email: profile.email || '',
          address: profile.address || '',
          website: (profile.website || []).map(function (website) { return website.url; }).join(', '),
          category: (profile.categories || []).map(function (category) { return category.localized_display_name; }).join(', ')
        }]);
      });
    },
    joinGroup: function (link, resultArray) {
      wpp.group.join(inviteCode(link)).then(fillWith(resultArray, 'Success'), function (error) {
        fillOnce(resultArray, [error && error.message || 'failed']);
      });
    },
    openAllchat: function (numbers, resultArray) {
      Promise.all(numbers.map(function (number) {
        return wpp.chat.markIsRead(toChatId(number)).then(null, function () { });
      })).then(fillWith(resultArray, true));
    },
    setSigniture: function (text) {
      signature = text || '';
      if (!signature) signatureEnabled = false;
    },
    enableMessageSigneture: function () {
      signatureEnabled = true;
    },
    sendMessage: function (recipient, text, quotedMessageId, tagAll) {
      return mentionOptions(recipient, tagAll).then(function (options) { return sendText(recipient, text, options); });
    },
    sendMessageToID: function (recipient, text) {
      return sendText(toChatId(recipient), text, {});
    },
    sendButtons: function (recipient, text, buttons, title, footer, tagAll) {
      return mentionOptions(recipient, tagAll).then(function (options) {
        options.buttons = buttons;
        options.title = title;
        options.footer = footer;
        return sendText(recipient, text, options);
      });
    },
    SendAttachmentAsync: function (data, number, filename, caption) {
      return sendFile(toChatId(number), data, caption, filename, null, {});
    },
    sendFileMessageWithButtons: function (recipient, data, caption, filename, extra) {
      return sendFile(recipient, data, caption, filename, extra, {});
    },
    sendFileMessageToGroupWithButtons: function (recipient, data, caption, filename, tagAll, extra) {
      return mentionOptions(recipient, tagAll).then(function (options) {
        return sendFile(recipient, data, caption, filename, extra, options);
      });
    },
    filterchats: function (type) {
      if (modes[type]) return wpp.chat.setChatList(modes[type]);
      return wpp.chat.list().then(function (chats) {
        var chatIds = chats.filter(filters[type] || function () { return true; }).map(function (chat) {
          return chat.id._serialized;
        });
        return wpp.chat.setChatList('custom', chatIds);
      });
    },
    // the open chat's messages as {role, content, number}, or one marker entry
    getActiveMessages: function (resultArray) {
      var chat = wpp.chat.getActiveChat();
      var number = chat ? toNumber(chat.id) : '';
      var fillMarker = function (marker) { fillOnce(resultArray, [{ role: 'user', content: marker, number: number }]); };
      if (!chat) return fillMarker('NO_READABLE_MESSAGE');
      wpp.chat.getMessages(chat.id._serialized, { count: -1 }).then(function (messages) {
        var lastMessage = messages[messages.length - 1];
        var result = [];
        messages.forEach(function (message) {
          if (message.type == 'chat' && message.body || message == lastMessage) {
            result.push({
              role: message.fromMe ? 'system' : 'user',
              content: message.body || message.caption || '',
              number: number
            });
          }
        });
        if (!messages.some(function (message) { return !message.fromMe; })) fillMarker('NO_READABLE_MESSAGE');
        else if (!lastMessage.fromMe && lastMessage.type != 'chat') fillMarker('LAST_MESSAGE_IS_NOT_CHAT');
        else if (!lastMessage.fromMe && !lastMessage.body) fillMarker('NO_READABLE_MESSAGE');
        else fillOnce(resultArray, result);
      }, function () { fillMarker('NO_READABLE_MESSAGE'); });
    },
    setInputTextTOActiveChat: function (text, recipient) {
      return wpp.chat.setInputText(text, recipient ? toChatId(recipient) : undefined);
    },
    // one {id, number, status, resson} per message id, forwarded in order
    forwardMessages: function (recipient, messageIds, resultArray) {
      var results = [];
      var chain = Promise.resolve();
      messageIds.forEach(function (messageId) {
        chain = chain.then(function () { return wpp.chat.forwardMessage(toChatId(recipient), messageId); })
          .then(function () { return ['Success', '']; }, function (error) {
            return ['Failed', error && error.message || 'failed'];
          })
          .then(function (outcome) {
            results.push({ id: messageId, number: toNumber(toChatId(recipient)), status: outcome[0], resson: outcome[1] });
          });
      });
      chain.then(function () { fillOnce(resultArray, results); });
    },
    getGroupInfoFromInviteCode: function (link, resultArray) {
      wpp.group.getGroupInfoFromInviteCode(inviteCode(link)).then(function (group) {
        fillOnce(resultArray, [{ id: group.id._serialized, name: group.subject, size: group.size, valid: true, error: '' }]);
      }, function (error) {
        fillOnce(resultArray, [{ id: '', name: '', size: 0, valid: false, error: error && error.message || 'failed' }]);
      });
    }
  };
})();
